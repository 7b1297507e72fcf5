/*
 * Heals each settler whose location status matches the wearer's and who stands within radius of
 * the effect object, and attaches a short-lived particle effect to each settler healed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Medpack : Gear_Item {
	[Header("Medpack info")]
	public int healAmount;
	public float radius;
	public ParticleSystem healingParticles;

	protected override void Awake() {
		base.Awake();
		type = GearType.Medpack;
		if (effectObject) {
			// Scales the effect object by radius, so a radius of 3 makes it three times its prefab
			// size.
			effectObject.transform.localScale *= radius;
		}
	}

	protected override void VisualizeEffect() {
		base.VisualizeEffect();
	}

	public override void UseAbility() {
		base.UseAbility();

		List<Entity> allSettlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
		foreach (Settler settler in allSettlers) {
			// Settlers in a different location status are skipped before any distance test.
			if (settler.locationStatus != equipedEntity.locationStatus) {
				continue;
			}
			float distance = Vector3.Distance(settler.transform.position, effectObject.transform.position);
			if (distance <= radius) {
				//heal
				settler.GetHealed(healAmount, true);

				GameObject healingParticlesObject = Instantiate(healingParticles.gameObject, settler.transform.position + Vector3.up, healingParticles.transform.rotation) as GameObject;
				// The particles are parented to the settler so they follow it, and they are
				// destroyed after 10 seconds.
				healingParticlesObject.transform.SetParent(settler.transform);
				ParticleSystem healParticles = healingParticlesObject.GetComponent<ParticleSystem>();
				healParticles.Play();
				Destroy(healingParticlesObject, 10f);				
			}
		}

		abilityCompleted = true;
	}
}
