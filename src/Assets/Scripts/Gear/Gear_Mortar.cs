/*
 * Mortar weapon. Its normal attack fires a homing projectile whose hit damages the target and
 * splashes nearby enemies. Its ability fires three shells upward, half a second apart, and each
 * one comes down on the ability marker (effectObject) a second later, hurting every enemy within
 * radius. The bombsHit counter is shared across those impacts and marks the ability completed on
 * the third. Both kinds of damage reach only enemies whose locationStatus matches the wielder's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gear_Mortar : Gear_Weapon {
	public int splashDamage;
	public float splashDamageRadius;

	public ParticleSystem autoAttackEffect;
	public ParticleSystem autoAttackHitEffect;

	[Header("Bombardment settings")]
	public float radius = 1;
	[Tooltip("Bombdamage per hit")]
	public int bombardmentDamage = 20;
	public ParticleSystem bombardmentShootEffect;
	public GameObject bombardmentHitEffect;

	public Projectile mortarProjectilePrefab;
	int bombsHit;

	/// <summary>
	/// Set by Attack and read by AutoAttackHit to turn the hit effect from the attacker toward the
	/// target.
	/// </summary>
	Entity attacker;
	Entity target;

	protected override void Awake() {
		base.Awake();
		bombsHit = 0;
		type = GearType.Mortar;
		if (effectObject) {
			// The marker scales with the damage radius, so a radius of 2 doubles its size.
			effectObject.transform.localScale *= radius;
		}
	}

	public override void Attack(Entity attacker, Entity target) 	{
		float distance = Vector3.Distance(attacker.transform.position, target.transform.position);
		if (distance > reach) {
			return;
		}
		this.attacker = attacker;
		this.target = target;

		GameObject proj = Instantiate(mortarProjectilePrefab.gameObject, autoAttackEffect.transform.position, autoAttackEffect.transform.rotation) as GameObject;
		Projectile projectile = proj.GetComponent<Projectile>();
		// The callback captures this call's target, so each shell damages the entity it was fired
		// at. The speed is 30 units per second.
		projectile.Initialize(target.transform, 30, delegate { AutoAttackHit(target); });

		if (autoAttackEffect != null) {
			autoAttackEffect.Play();
		}
	}

	protected override void VisualizeEffect() {
		base.VisualizeEffect();
	}

	public override void UseAbility() {
		base.UseAbility();
		equipedEntity.transform.rotation = Quaternion.LookRotation(effectObject.transform.position - transform.position, Vector3.up);
		for (int i = 0; i < 3; i++) {
			// Invoke by method name schedules the shots at 0, 0.5 and 1 s.
			Invoke("ShootBombardmentProjectile", i * .5f);
		}
	}

	void ShootBombardmentProjectile() {
		if (bombardmentShootEffect != null) {
			bombardmentShootEffect.Play();
		}

		Settler settler = (Settler)equipedEntity;
		AudioSource source = settler.audioContainer.GetAudioSource(SettlerSounds.MORTAR_SHOT);
		AudioManager.PlaySourceAtPoint(source, settler.transform.position, 1, 1);

		if (mortarProjectilePrefab != null) {
			GameObject proj = Instantiate(mortarProjectilePrefab.gameObject, bombardmentShootEffect.transform.position, bombardmentShootEffect.transform.rotation) as GameObject;
			Projectile projectile = proj.GetComponent<Projectile>();
			// The shell first climbs toward a point 1000 units straight up, with no hit callback.
			projectile.Initialize(bombardmentShootEffect.transform.position + Vector3.up * 1000, 30, null);
			StartCoroutine(MakeBombardmentGoDown(projectile, effectObject.transform, 1));
		}
	}

	IEnumerator MakeBombardmentGoDown(Projectile projectile, Transform target, float timeDelay) {
		yield return new WaitForSeconds(timeDelay);
		// Re-initializing makes the shell follow the marker's transform, which takes priority over
		// the earlier point. It also adds SpecialAttackHit as the hit callback.
		projectile.Initialize(target, 30, SpecialAttackHit);
	}

	void AutoAttackHit(Entity target) {
		if (target == null) {
			return;
		}
		target.Damage(damage, true);
		List<Entity> enemies = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);
		foreach (Entity enemy in enemies) {
			// The direct target has already taken full damage, so it is skipped here and gets no
			// splash on top.
			if (enemy == target) {
				continue;
			}
			if (equipedEntity != null && enemy != null && enemy.locationStatus == equipedEntity.locationStatus) {
				float distance = Vector3.Distance(enemy.transform.position, target.transform.position);
				if (distance <= splashDamageRadius) {
					enemy.Damage(splashDamage, true);
				}
			}
		}

		if (autoAttackHitEffect != null) {
			GameObject hitEffect = Instantiate(autoAttackHitEffect.gameObject, target.transform.position, Quaternion.LookRotation(target.transform.position - attacker.transform.position)) as GameObject;
			hitEffect.SetActive(true);
			Destroy(hitEffect, 10);
		}
	}

	void SpecialAttackHit() {
		List<Entity> enemies = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);
		Settler settler = (Settler)equipedEntity;
		AudioSource source = settler.audioContainer.GetAudioSource(SettlerSounds.MORTAR_IMPACT);
		AudioManager.PlaySourceAtPoint(source, settler.transform.position, 0.7f, 1.3f);
		
		foreach (Entity enemy in enemies) {
			if (equipedEntity != null && enemy != null && enemy.locationStatus == equipedEntity.locationStatus) {
				float distance = Vector3.Distance(enemy.transform.position, effectObject.transform.position);
				if (distance <= radius) {
					enemy.Damage(bombardmentDamage, true);
				}
			}
		}

		bombsHit++;
		// Each ability use schedules three shots, so the third impact resets the counter and ends
		// the ability.
		if (bombsHit == 3) {
			bombsHit = 0;
			abilityCompleted = true;
		}

		Vector3 hitPosition = effectObject.transform.position + Vector3.up * .25f;
		Vector3 randomOffset = Random.insideUnitSphere;
		randomOffset.y = 0;
		// The effect lands at a random horizontal offset of up to 2 units from the marker. Damage
		// is still measured from the marker's center.
		hitPosition += randomOffset * 2;
		GameObject hitEffect = Instantiate(bombardmentHitEffect, hitPosition, bombardmentHitEffect.transform.rotation) as GameObject;
		Destroy(hitEffect, 10);

	}
}
