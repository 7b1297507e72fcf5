/*
 * An enemy weapon that fires a homing spit projectile at a target within reach and applies damage
 * when it lands. Attack checks range, spawns the projectile at the muzzle effect's transform and
 * gives it a callback to AutoAttackHit. That callback hits the target directly and splashes nearby
 * Settlers. Both steps cast the stored attacker to Enemy to fetch its sounds, so only Enemy
 * wielders are supported.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Beetle_Spitt : Gear_Weapon
{
	public int splashDamage;
	public float splashDamageRadius;
	public ParticleSystem autoAttackEffect;
	public ParticleSystem autoAttackHitEffect;
	public Projectile spitProjectilePrefab;
	private Entity attacker;
	private Entity target;

	protected override void Awake() 
	{
		base.Awake();
		type = GearType.Spit;
	}

	public override void Attack (Entity attacker, Entity target)
	{
		// Out-of-range calls return before any state changes. For example, with reach 4 and
		// distance 4.5, nothing is spawned or played.
		float distance = Vector3.Distance(attacker.transform.position, target.transform.position);
		if(distance > reach)
		{
			return;
		}
		// AutoAttackHit later reads this attacker field, so a projectile in flight uses whichever
		// attacker the most recent Attack stored.
		this.attacker = attacker;
		this.target = target;
		GameObject goProjectile = Instantiate(spitProjectilePrefab.gameObject, autoAttackEffect.transform.position, 
		                                      autoAttackEffect.transform.rotation) as GameObject;
		Projectile projectile = goProjectile.GetComponent<Projectile>();
		// The delegate captures the target parameter, so each projectile damages the entity it was
		// fired at even if the field changes.
		projectile.Initialize(target.transform,20,delegate { AutoAttackHit(target); });

		Enemy enemy = (Enemy)attacker;
		AudioSource audioSource = enemy.audioContainer.GetAudioSource(EnemySounds.SPIT);
		AudioManager.PlayAudioSource(audioSource, 0.7f, 1.3f);
		if(autoAttackEffect != null)
		{
			autoAttackEffect.Play();
		}
	}

	protected override void VisualizeEffect()
	{
		base.VisualizeEffect();
	}
	
	private void AutoAttackHit(Entity target)
	{
		target.Damage(damage, true);
		// Splash considers only Settlers, skips the primary target and requires the same
		// locationStatus as the wielder. Example: radius 3 and a settler 2.5 units from the
		// target, so it takes splashDamage.
		List<Entity> entitiesInPlay = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
		Enemy enemy = (Enemy)attacker;
		AudioSource audioSource = enemy.audioContainer.GetAudioSource(EnemySounds.SPIT_IMPACT);
		AudioManager.PlaySourceAtPoint(audioSource, target.transform.position, 0.7f, 1.3f);

		foreach(Entity entity in entitiesInPlay)
		{
			if(entity == target) continue;
			if(equipedEntity != null && entity != null)
			{
				if(entity.locationStatus != equipedEntity.locationStatus)
				{
					continue;
				}
				
				float distance = Vector3.Distance(entity.transform.position, target.transform.position);
				
				if(distance <= splashDamageRadius)
				{
					entity.Damage(splashDamage, true);
				}
			}
		}
		
		if(autoAttackHitEffect != null)
		{
			GameObject go = Instantiate(autoAttackHitEffect.gameObject, target.transform.position, Quaternion.Euler(Vector3.up)) as GameObject;
			go.SetActive(true);
			// The spawned hit effect cleans itself up after 10 seconds.
			Destroy(go,10);
		}
	}
}
