/*
 * Musket weapon. A normal attack plays muzzle particles and draws a shot line to the target. The
 * ability fires a cone in the direction of the aiming marker (effectObject), which UpdateEffect
 * turns toward the ground point under the mouse. Equip fills the settler field, and Attack and
 * UseAbility rely on it, so the gear must be equipped on a Settler first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Musket : Gear_Weapon {
	public ParticleSystem gunParticlesOne;
	[Header("ConeShot")]
	public ParticleSystem musketSpecialParticles;
	public float shotRange = 5;
	public int shotDamage = 10;

	[Header("Damage over time")]
	public Dot dot;
	public ParticleSystem burningParticles;

	Settler settler;
		
	protected override void Awake() {
		base.Awake();
		type = GearType.Musket;
		if (effectObject) {
			// The marker scales with shotRange so its length matches the cone's reach.
			effectObject.transform.localScale *= shotRange;
		}
	}

	public override void Attack (Entity attacker, Entity target) 	{
		base.Attack(attacker, target);
		if (gunParticlesOne != null) {
			gunParticlesOne.Play();
		}
		settler.gear.SetMusketLine(target.transform.position);
	}

	protected override void VisualizeEffect() {
		base.VisualizeEffect();
	}

	public override void UseAbility() {
		base.UseAbility();
		musketSpecialParticles.Play();

		AudioSource source = settler.audioContainer.GetAudioSource(SettlerSounds.ABILITY_MUSKET);
		AudioManager.PlaySourceAtPoint(source, settler.transform.position, 1f, 1f);


		List<Entity> enemies = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);
		foreach (Entity entity in enemies) {
			if (entity != null){
				if (entity.locationStatus != equipedEntity.locationStatus) {
					continue;
				}
				
				float distance = Vector3.Distance(entity.transform.position, transform.position);
				// Enemies up to one unit past shotRange still count.
				if (distance <= shotRange+1) {
					Vector3 direction = entity.transform.position - transform.position;
					float angle = Vector3.Angle(direction, effectObject.transform.forward);
					// Anything under 30 degrees either side of the marker's forward is hit, which
					// makes a 60-degree cone.
					if (angle < 30) {
						//damage
						
						entity.Damage(shotDamage, true);
						if (!entity.IsDead()) {
							// Each enemy still alive after the hit gets a new Dot built from the
							// template's values.
							entity.ApplyBuff (new Dot(dot.damagePerTick, dot.tickCount, dot.timeBetweenTicks));
						}
							
						GameObject burning = Instantiate(burningParticles.gameObject, entity.transform.position, burningParticles.transform.rotation) as GameObject;
						burning.transform.SetParent(entity.transform);
						burning.GetComponent<ParticleSystem>().Play();
						// The flames follow the enemy and last tickCount + 2 seconds, for example
						// 7 s for 5 ticks.
						Destroy(burning, dot.tickCount + 2);
					}
				}
			}
		}

		abilityCompleted = true;
	}

	protected override void UpdateEffect() {
		effectObject.transform.position = transform.position;
		if (effectObject != null) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 100, SelectionController.Mask_ground)) {
				Vector3 result = hit.point;
				Vector3 pos = transform.position;
				// Flattening the hit point to the gear's height keeps the rotation level. The
				// euler reset below then keeps only the yaw.
				result.y = pos.y;
				effectObject.transform.rotation = Quaternion.LookRotation(result - pos, effectObject.transform.forward);
				//Fix rotation
				effectObject.transform.eulerAngles = new Vector3(0, effectObject.transform.eulerAngles.y, 0);

				equipedEntity.transform.rotation = Quaternion.LookRotation(result - pos, Vector3.up);
			}
		}
	}

	public override void Equip(Entity entity) {
		base.Equip(entity);
		settler = entity as Settler;
	}
}
