/*
 * Translates settler and enemy animation states into parameters on a Unity Animator. Each
 * SetAnimation overload remembers the last state it applied and ignores repeats. On a change it
 * first clears that kind's boolean flags, so only the new state's flags stay set. Weapon choice,
 * attacks and abilities go through separate integers and triggers. SetAbilityAnimation also resets
 * the stored state to None, so the next SetAnimation call applies its flags again.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{

	//Animator component for the object
	public Animator animator;
	/// <summary>
	/// Last state applied by SetAnimation, or None after a Disable call; after None, any other
	/// requested state counts as a change.
	/// </summary>
	SettlerAnimationStates settlerAnimState = SettlerAnimationStates.None;
	EnemyAnimationStates enemyAnimState = EnemyAnimationStates.None;
	//Change the equiped weapon
	public void SetSettlerWeapon(GearType weapon)
	{
		// Values above Mortar are logged but still written to the currentWeapon integer.
		if (weapon > GearType.Mortar)
		{
			Debug.LogError("This settler is trying to use an invalid weapon.");
		}
		animator.SetInteger("currentWeapon", (int)weapon);
	}

	//Turn on the ability animation, (Turned off by animation event in animation)
	public void SetAbilityAnimation(AbilitiesAnimationStates ability, EntityType type)
	{
		// A None ability changes nothing, not even the stored state.
		if (ability != AbilitiesAnimationStates.None)
		{
			switch (type)
			{
				case EntityType.Settler:
					DisableSettlerAnimations();
					break;
				case EntityType.Enemy:
				// Any type other than Settler clears the enemy flags, including the pending attack
				// and ability triggers.
				default:
					DisableEnemyAnimations();
					break;
			}
			// The stored state stays None after this, so a later SetAnimation with the earlier
			// state sets its flags again.
			animator.SetTrigger("ability");
			animator.SetInteger("activeAbility", (int)ability);
		}
	}

	//Activate the attack animation
	public void ActivateAttackAnimation()
	{
		animator.SetTrigger("attack");
	}

	//Cancel the current attack animation if it has not triggered....
	public void DeactivateAttackAnimation()
	{
		// ResetTrigger only clears a trigger the animator has not yet consumed; an attack already
		// playing is not stopped.
		animator.ResetTrigger("attack");
	}

	public SettlerAnimationStates GetSettlerAnimationState()
	{
		return settlerAnimState;
	}

	public EnemyAnimationStates GetEnemyAnimationState()
	{
		return enemyAnimState;
	}

	public void SetAnimation(SettlerAnimationStates state)
	{
		// Repeating the current state does nothing, so a per-frame call does not refire triggers
		// such as die; for example, Idle then Idle sets idle only once.
		if (state != GetSettlerAnimationState())
		{
			// DisableSettlerAnimations sets settlerAnimState to None, so the assignment must come
			// after it.
			DisableSettlerAnimations();
			settlerAnimState = state;

			switch (settlerAnimState)
			{
				// Ranged and melee both set attackStance and differ only in the ranged flag.
				case SettlerAnimationStates.Attack_Ranged:
					animator.SetBool("ranged", true);
					animator.SetBool("attackStance", true);
					break;
				case SettlerAnimationStates.Attack_Meele: 
					animator.SetBool("ranged", false);
					animator.SetBool("attackStance", true);
					break;
				case SettlerAnimationStates.Walking:
					animator.SetBool("walking", true);
					break;
				case SettlerAnimationStates.Gathering:
					animator.SetBool("gathering", true);
					break;
				case SettlerAnimationStates.Idle:
					animator.SetBool("idle", true);
					break;
				case SettlerAnimationStates.Healing: //Camprest activated
					animator.SetBool("healing", true);
					break;
				case SettlerAnimationStates.Reviving:
					animator.SetBool("reviving", true); //Revive activated
					break;
				case SettlerAnimationStates.Dead:
					animator.SetTrigger("die"); //Death activated
					break;
				// Unlike Dead, which only fires die, this also keeps the incapacitated flag set.
				case SettlerAnimationStates.Incapacitated:
					animator.SetBool("incapacitated", true);
					animator.SetTrigger("die");
					break;
				case SettlerAnimationStates.Ability:
					animator.SetTrigger("ability");
					break;
				default:
					break;
			}
		}
	}

	public void SetAnimation(EnemyAnimationStates state)
	{
		if (state != GetEnemyAnimationState())
		{
			DisableEnemyAnimations();
			enemyAnimState = state;

			switch (enemyAnimState)
			{
				case EnemyAnimationStates.Walking:
					animator.SetBool("walking", true);
					break;
				case EnemyAnimationStates.Idle:
					animator.SetBool("idle", true);
					break;
				case EnemyAnimationStates.Die:
					animator.SetTrigger("die");
					break;
				case EnemyAnimationStates.Attacking:
					animator.SetTrigger("attack");
					break;
				case EnemyAnimationStates.Eating:
					animator.SetBool("eating", true);
					break;
				case EnemyAnimationStates.Flying:
					animator.SetBool("flying", true);
					break;
				case EnemyAnimationStates.Ability:
					animator.SetTrigger("ability");
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Clears every settler boolean but leaves settler triggers pending.
	/// </summary>
	private void DisableSettlerAnimations()
	{
		settlerAnimState = SettlerAnimationStates.None;
		animator.SetBool("ranged", false);
		animator.SetBool("walking", false);
		animator.SetBool("gathering", false);
		animator.SetBool("idle", false);
		animator.SetBool("healing", false);
		animator.SetBool("reviving", false);
		animator.SetBool("incapacitated", false);
		animator.SetBool("attackStance", false);
	}
	/// <summary>
	/// Unlike the settler version, this also resets the attack and ability triggers.
	/// </summary>
	private void DisableEnemyAnimations()
	{
		enemyAnimState = EnemyAnimationStates.None;
		animator.SetBool("eating", false);
		animator.SetBool("walking", false);
		animator.SetBool("idle", false);
		animator.SetBool("flying", false);
		animator.ResetTrigger("attack");
		animator.ResetTrigger("ability");
	}
}
