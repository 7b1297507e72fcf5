/*
 * Machete whose whirlwind ability runs as a series of strikes. Each UseAbility call performs one
 * Strike, which damages enemies at the same location within radius of the wielder. strikesComplete
 * counts strikes across calls, and abilityCompleted is set only on the last strike.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Machete : Gear_Weapon
{
	/// <summary>
	/// Persists between UseAbility calls and returns to 0 after the final strike.
	/// </summary>
	private int strikesComplete;
	
	[Header("Whirlwind settings")]
	public float radius = 1;
	public int damagePerStrike = 10;
	public int numberOfStrikes = 5;

	protected override void Awake()
	{
		base.Awake();
		strikesComplete = 0;
		type = GearType.Machete;

		if(effectObject)
		{
			effectObject.transform.localScale *= radius;
		}
	}

	protected override void VisualizeEffect()
	{
		base.VisualizeEffect();
	}

	public override void UseAbility()
	{
		base.UseAbility();

		Strike();
	}

	private void Strike()
	{
		if(equipedEntity is Settler)
		{
			((Settler)equipedEntity).gear.SetMacheteTrailActive(true);
		}
		List<Entity> entitiesInPlay = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);
		// Targets are gathered into a separate list first, so the damage pass does not run over
		// entitiesInPlay itself.
		List<Entity> hitEnteties = new List<Entity>();
		foreach(Entity entity in entitiesInPlay)
		{
			if(equipedEntity != null && entity != null)
			{
				if(entity.locationStatus != equipedEntity.locationStatus)
				{
					continue;
				}

				float distance = Vector3.Distance(entity.transform.position, equipedEntity.transform.position);
				if(distance <= radius)
				{
					hitEnteties.Add(entity);
				}
			}
		}

		foreach(Entity entity in hitEnteties)
		{
			entity.Damage(damagePerStrike, true);
		}

		Settler settler = (Settler)equipedEntity;
		// The hit sound plays only when at least one enemy was struck, while the ability sound
		// plays on every strike.
		if(hitEnteties.Count > 0)
		{
			AudioSource audio = settler.audioContainer.GetAudioSource(SettlerSounds.MELEE_HIT);
			AudioManager.PlaySourceAtPoint(audio, settler.transform.position, 1.5f, 2);
		}

		AudioSource abilityAudio = settler.audioContainer.GetAudioSource(SettlerSounds.ABILITY_MACHETE);
		AudioManager.PlaySourceAtPoint(abilityAudio, settler.transform.position, 0.7f, 1.3f);

		strikesComplete++;
		// With numberOfStrikes at 5, calls one to four leave abilityCompleted unchanged. The fifth
		// call fires the animator trigger, resets the counter to 0 and turns the trail off.
		if(strikesComplete >= numberOfStrikes)
		{
			equipedEntity.animController.animator.SetTrigger("macheteFinished");
			strikesComplete = 0;
			abilityCompleted = true;
			settler.gear.SetMacheteTrailActive(false);
		}
	}
}
