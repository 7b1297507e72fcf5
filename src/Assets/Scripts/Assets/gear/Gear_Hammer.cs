/*
 * Settler hammer whose ability smashes enemies. UseAbility damages every enemy at the same
 * location within radius of the effect object. It knocks Enemy instances away from the wielder by
 * knockbackRange, then plays the hit effect and the hammer sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Hammer : Gear_Weapon
{
	public ParticleSystem smashEffectHit;
	[Header("Hammer smash settings")]
	public float radius = 1;
	public float knockbackRange = 5;
	public int smashDamage = 20;

	protected override void Awake()
	{
		base.Awake();
		type = GearType.Hammer;

		if(effectObject)
		{
			effectObject.transform.localScale *= radius;
		}
		// The hit effect is unparented so it stays at the world position set in UseAbility.
		smashEffectHit.transform.parent = null;
	}


	public override void UseAbility()
	{
		base.UseAbility();

		List<Entity> entitiesInPlay = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);
		foreach(Entity entity in entitiesInPlay)
		{
			if(equipedEntity != null && entity != null)
			{
				if(entity.locationStatus != equipedEntity.locationStatus)
				{
					continue;
				}

				// Range is measured from the effect object, not from the wielder as in the
				// machete.
				float distance = Vector3.Distance(entity.transform.position, effectObject.transform.position);
				if(distance <= radius)
				{
					entity.Damage(smashDamage, true);
					Enemy enemy = entity as Enemy;
					if(enemy != null)
					{
						// The push direction is the enemy's position minus the wielder's, so the
						// enemy is pushed away from the hammer's holder.
						enemy.SwitchToKnockBack(entity.transform.position - equipedEntity.transform.position, knockbackRange);
					}
				}
			}
		}
		
		abilityCompleted = true;

		if(smashEffectHit != null)
		{
			smashEffectHit.transform.position = effectObject.transform.position + Vector3.up * 0.2f;
			smashEffectHit.Play();
		}

		// A direct cast, so the wielder is expected to be a Settler.
		Settler settler = (Settler)equipedEntity;
		AudioSource audioSource = settler.audioContainer.GetAudioSource(SettlerSounds.ABILITY_HAMMER);
		AudioManager.PlaySourceAtPoint(audioSource, settler.transform.position, 1, 1);
	}


	protected override void VisualizeEffect()
	{
		base.VisualizeEffect();
	}
}
