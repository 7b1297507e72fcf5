/*
 * Smash attack for an enemy-held weapon. UseAbility damages every settler at the same location
 * within radius of the wielder and knocks each one away from the wielder. It then plays the
 * special-attack sound and the hit effect at the wielder's feet.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_BearWeapon : Gear_Weapon
{
	public ParticleSystem smashEffectHit;
	
	[Header("Bear smash settings")]
	public float radius = 1;
	public int smashDamage = 20;

	protected override void Awake()
	{
		base.Awake();
		type = GearType.Invalid;
		
		if(effectObject)
		{
			effectObject.transform.localScale *= radius;
		}
		// The hit effect is detached from its parent, so it stays where it is placed and played.
		smashEffectHit.transform.parent = null;
	}
	
	
	public override void UseAbility()
	{
		base.UseAbility();

		List<Entity> entitiesInPlay = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
		// The loop variable is typed Settler, so each item in the list is cast to Settler.
		foreach(Settler entity in entitiesInPlay)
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
					entity.Damage(smashDamage, true);
					// The knockback direction points from the bear to the settler, pushing the
					// settler directly away from it.
					entity.SwitchToKnockBack(entity.transform.position - equipedEntity.transform.position, 5f);
				}
			}
		}
		
		abilityCompleted = true;

		// A direct cast, so the wielder is expected to be an Enemy.
		Enemy enemy = (Enemy)equipedEntity;
		AudioSource audioSource = enemy.audioContainer.GetAudioSource(EnemySounds.SPECIAL_ATTACK);
		AudioManager.PlayAudioSource(audioSource, 1, 1, true);
		if(smashEffectHit != null)
		{
			smashEffectHit.transform.position = equipedEntity.transform.position + Vector3.up * 0.2f;
			smashEffectHit.Play();
		}
	}
	
	
	protected override void VisualizeEffect()
	{
		base.VisualizeEffect();
	}
}
