/*
 * Enemy entity driven by a state machine. Awake creates one instance of each state and starts in
 * Idle. Each Update asks the current state for the next EntityState, and SwitchState maps it to a
 * state object and calls Exit on the old one. A lethal hit in Damage moves the enemy to Dead, and
 * public helpers let other code trigger attacks, abilities, knockback, travel and storage raids.
 * Targeting picks the nearest valid settler within aggroRange that shares the enemy's location
 * status.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Entity
{
	[Tooltip("This is the vision... How close does a settler have to be in order for the enemy to engage")]
	public float aggroRange;

	[HideInInspector]
	public int currentAttackIndex;

	/// <summary>
	/// Name of the active state, or Custom when a state object was set directly.
	/// </summary>
	public EntityState currentStateName;

	protected State<Enemy> state_current;
	public State_Travel<Enemy> state_travel;
	public State_Enemy_Idle state_idle;
	public State_Enemy_Combat state_combat;
	public State_Enemy_Dead state_dead;
	public State_Enemy_Raid state_raid;
	public State_Enemy_FlySpawn state_flySpawn;
	public State_Enemy_Escape state_escape;
	public State_Entity_Knockback<Enemy> state_knockback;

	public bool isResource;
	public GameObject graphics;
	public GameObject deadStateResource;

	public GameObject killEffect;
	public GameObject stolenFoodMesh;
	public GameObject stolenFoodPrefab;

	[Header("Base storage eating")]
	public float eatInterval;
	public float eatAggroRadius;
	public GameObject eatEffect;
	public GameObject wings;

	[HideInInspector]
	public EnemyAudioContainer audioContainer;

	/// <summary>
	/// States are built here, before SwitchState(Idle), so every state field is non-null from then
	/// on.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		audioContainer = GetComponentInChildren<EnemyAudioContainer>();
		state_travel = new State_Travel<Enemy>();
		state_idle = new State_Enemy_Idle();
		state_combat = new State_Enemy_Combat();
		state_dead = new State_Enemy_Dead();
		state_raid = new State_Enemy_Raid();
		state_flySpawn = new State_Enemy_FlySpawn();
		state_escape = new State_Enemy_Escape();
		state_knockback = new State_Entity_Knockback<Enemy>();
		SwitchState(EntityState.Idle);

		if (isResource)
		{
			if (graphics == null)
				Debug.LogError("Enemy has no refrens to graphics");
			if (deadStateResource == null)
				Debug.LogError("Enemy has no refrens to deadStateResource");
			if (wings == null)
				Debug.Log(this + " has no wins, is this intentional.");
		}
		handItem.Equip(this);

		stolenFoodMesh.SetActive(false);
	}

	protected override void Update()
	{
		// While alive, the returned state drives transitions. Once dead, the current state is
		// still updated, but its return value is ignored, so the enemy never leaves Dead.
		if (!IsDead())
		{
			base.Update();
			if (state_current == null)
			{
				return;
			}
			EntityState switchState = state_current.Update(this);
			SwitchState(switchState);
		}
		else
		{
			state_current.Update(this);
		}
	}

	void OnDrawGizmos()
	{
	}


	public void SwitchState(EntityState newStateName)
	{
		// None means keep the current state, and the method returns before any Exit call.
		if (newStateName == EntityState.None) return;

		State<Enemy> newState = null;

		switch (newStateName)
		{
			case EntityState.None:
				break;
			case EntityState.Idle:
				// Idle, Dead, Raid and Escape are initialized here on every switch. Travel, Fly
				// and Knockback are initialized by their callers: SetMoveTarget, RaidStorage and
				// SwitchToKnockBack.
				state_idle.Initialize(this);
				newState = state_idle;
				break;
			case EntityState.Travel:
				newState = state_travel;
				break;
			case EntityState.Combat:
				newState = state_combat;
				break;
			case EntityState.Dead:
				state_dead.Initialize(this);
				newState = state_dead;
				navMeshController.StopAgent();
				break;
			case EntityState.Raid:
				newState = state_raid;
				state_raid.Initialize(this);
				break;
			case EntityState.Fly:
				newState = state_flySpawn;
				break;
			case EntityState.Escape:
				state_escape.Initialize(this);
				newState = state_escape;
				break;
			case EntityState.Knockback:
				newState = state_knockback;
				break;
			default:
				Debug.LogError("This enemy is trying to enter a state not meant for an enemy or an invalid state.");
				break;
		}

		// An unknown state is logged and leaves the current state running.
		if (newState != null)
		{
			currentStateName = newStateName;
			// Switching to the active state still calls its Exit before it is reused.
			if (state_current != null)
			{
				state_current.Exit(this);
			}
			state_current = newState;
		}
	}

	protected void SwitchState(State<Enemy> newState)
	{
		if (newState != null)
		{
			currentStateName = EntityState.Custom;
			if (state_current != null)
			{
				state_current.Exit(this);
			}
			state_current = newState;
		}
	}

	public override void SwitchToKnockBack(Vector3 direction, float distance)
	{
		// Knockback is initialized before the switch, since its case in SwitchState does not
		// initialize it.
		state_knockback.Initialize(this, direction, distance);
		SwitchState(EntityState.Knockback);
	}


	public void AttackEntity()
	{
		state_combat.AttackEntity(this);
	}

	public void UseAbility()
	{
		state_combat.UseAbility(this);
	}

	public override void AttackTarget(Entity target)
	{
		if (target != null)
		{
			// Damage lands only if the target is within reach at call time; for example, reach 2
			// misses a target 2.5 away.
			if (Vector3.Distance(target.transform.position, this.transform.position) < handItem.reach)
			{
				target.Damage(handItem.damage, true);
			}
		}
		else
		{
			Debug.Log("AttackTarget was called without any valid target");
		}
	}

	public override void Damage(int dmg, bool showDamageEffect = true)
	{
		base.Damage(dmg, true);
		// After the base damage, a lethal hit switches to Dead, which also stops the NavMesh
		// agent.
		if (IsDead())
		{
			SwitchState(EntityState.Dead);
		}
	}

	public void SetMoveTarget(Transform destination)
	{
		SwitchState(EntityState.Travel);
		// Only the destination's current position is passed, so a moving Transform is not
		// followed.
		state_travel.Initialize(this, destination.position, false);
	}

	/// <summary>
	/// Both objects are unparented before this enemy is destroyed after 0.5 s, so the resource and
	/// the graphics under it remain.
	/// </summary>
	private void ActivateResource()
	{
		deadStateResource.SetActive(true);
		graphics.transform.parent = null;
		deadStateResource.transform.parent = null;

		deadStateResource.transform.position = graphics.transform.position;
		deadStateResource.transform.rotation = graphics.transform.rotation;

		graphics.transform.parent = deadStateResource.transform;
		Invoke("TMPResetColor", 0.2f);
		Destroy(gameObject, 0.5f);
	}

	public void DeathEffect()
	{
		killEffect.SetActive(true);
		graphics.SetActive(false);

		// Food carried from a raid is dropped as prefab copies at the mesh's pose.
		if (stolenFoodMesh.activeSelf)
		{
			stolenFoodMesh.SetActive(false);
			GameObject bread = Instantiate(stolenFoodPrefab, stolenFoodMesh.transform.position, stolenFoodMesh.transform.rotation) as GameObject;
			GameObject crate = Instantiate(stolenFoodPrefab, stolenFoodMesh.transform.position, stolenFoodMesh.transform.rotation) as GameObject;
			bread.transform.parent = null;
			crate.transform.parent = null;
		}

		Destroy(gameObject, 5.0f);
	}

	public void RaidStorage()
	{
		SwitchState(EntityState.Fly);
		// Setting ON_ISLAND changes which settlers IsAValidTarget accepts.
		locationStatus = LocationStatus.ON_ISLAND;
		state_flySpawn.Initialize(this, true);
	}

	public void Wings(bool set)
	{
		if (wings != null)
			wings.SetActive(set);
	}

	public Settler FindValidSettlerTarget()
	{
		if (EntityManager.instance == null)
		{
			return null;
		}
		List<Entity> settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
		if (settlers.Count > 0)
		{
			Settler target = null;
			// Starting at float.MaxValue lets the first settler in range win, and strict < keeps
			// the earlier one on a tie; for example, with aggroRange 10 and settlers at 12, 6 and
			// 8, the one at 6 is chosen.
			float currentClosestDist = float.MaxValue;
			for (int i = 0; i < settlers.Count; i++)
			{
				Settler currentSettler = settlers[i] as Settler;
				if (IsAValidTarget(currentSettler))
				{
					float distance = Vector3.Distance(transform.position, settlers[i].transform.position);

					if (distance < aggroRange && distance < currentClosestDist)
					{
						target = currentSettler;
						currentClosestDist = distance;
					}
				}
			}
			return target;
		}
		return null;
	}

	public bool IsAValidTarget(Settler settler)
	{
		if (settler == null || settler.IsDead() || settler.IsIncapacitated())
			return false;
		if (settler.locationStatus != locationStatus)
			return false;
		// Settlers in a tower can be targeted only when the hand item is Spit.
		if (settler.IsInTower())
		{
			if (handItem.type == GearType.Spit)
			{
				return true;
			}
			return false;
		}
		return true;
	}
}
