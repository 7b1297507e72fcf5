/*
 * Armor gear whose ability taunts nearby enemies and briefly raises the wearer's damage reduction.
 * Awake records the starting reduction and scales the effect object by the radius. UseAbility
 * forces every enemy at the same location within range of the effect object into combat against
 * the wearer. It then raises the reduction for buffDuration seconds before ResetArmorBuff restores
 * the recorded value.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Armor : Gear_Item
{
	[Header("Taunt info")]
	public float radius;
	public Buff tauntBuff;
	public ParticleSystem tauntEffect;
	[Range(0, 1)]
	[Tooltip("How much percent of original damage is removed")]
	public float damageReduction;
	[Range(0, 1)]
	[Tooltip("This percent value is added to damageReduction during taunt")]
	public float reductionBuff;
	public float buffDuration;
	/// <summary>
	/// Captured in Awake and used as the base for both the boosted and the restored reduction, so
	/// repeated taunts do not stack.
	/// </summary>
	public float orignalReductionValue;

	protected override void Awake()
	{
		base.Awake();
		type = GearType.Armor;
		orignalReductionValue = damageReduction;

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
		Settler settler = equipedEntity as Settler;
		AudioSource audioSource = settler.audioContainer.GetAudioSource(SettlerSounds.ABILITY_TAUNT);
		AudioManager.PlayAudioSource(audioSource, 0.8f, 1.2f);
		List<Entity> entitiesInPlay = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);
		foreach(Entity entity in entitiesInPlay)
		{
			if(equipedEntity != null && entity != null)
			{
				if(entity.locationStatus != equipedEntity.locationStatus)
				{
					continue;
				}

				float distance = Vector3.Distance(entity.transform.position, effectObject.transform.position);
				if(distance <= radius)
				{
					Enemy enemy = entity as Enemy;
					// Each enemy gets its own new Buff built from the template's values instead of
					// sharing the tauntBuff instance.
					enemy.ApplyBuff(new Buff (tauntBuff.tickCount, tauntBuff.timeBetweenTicks, tauntBuff.iconPrefab));
					enemy.state_combat.Initialize(enemy, equipedEntity);
					enemy.SwitchState(EntityState.Combat);
					GameObject go = Instantiate(tauntEffect.gameObject, enemy.transform.position + Vector3.up * 2, tauntEffect.transform.rotation) as GameObject;
					go.transform.SetParent(enemy.transform); //Visual: Stick it to the enemy!
					// The marker lives as long as the buff runs; for example 5 ticks at 1 second
					// apart destroys it after 5 seconds.
					Destroy(go, tauntBuff.timeBetweenTicks * tauntBuff.tickCount);
				}

			}
		}

		abilityCompleted = true;
		// The boost is added to the original value, not the current one. For example 0.3 + 0.2
		// gives 0.5, even if a taunt is already active.
		damageReduction = orignalReductionValue + reductionBuff;
		// Cancelling first restarts the timer on reuse, so an earlier pending reset cannot end a
		// newer boost early.
		CancelInvoke("ResetArmorBuff");
		Invoke("ResetArmorBuff", buffDuration);
	}

	private void ResetArmorBuff()
	{
		damageReduction = orignalReductionValue;
	}

}
