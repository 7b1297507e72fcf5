/*
 * Backpack gear that adds carrying capacity to the settler wearing it. Its ability gives a
 * movement buff to settlers at the same location who are within radius of the effect object. Equip
 * adds backpackCapacity to the settler's storage maximum and caches that settler. UnEquip
 * subtracts the amount from the cached settler and clears the cache, so the removal hits the same
 * storage the bonus was added to.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear_Backpack : Gear_Item
{
	[Header("Backpack info")]
	[Tooltip("This value is added to the basic storage capacity")]
	public int backpackCapacity;
	public float radius;
	public MovementBuff movementBuff;
	public ParticleSystem speedboostEffect;

	private Settler settler;

	protected override void Awake()
	{
		base.Awake();
		type = GearType.Backpack;

		if(effectObject)
		{
			effectObject.transform.localScale *= radius;
		}
	}

	public override void Equip(Entity entity)
	{
		base.Equip(entity);
		// Only a Settler gets the bonus; for any other entity the cache is null and UnEquip skips
		// the subtraction.
		settler = entity as Settler;
		if(settler != null)
		{
			settler.storage.maxCapacity += backpackCapacity;
		}
	}

	public override void UnEquip(Entity entity)
	{
		base.UnEquip(entity);
		if(settler != null)
		{
			settler.storage.maxCapacity -= backpackCapacity;
		}
		settler = null;
	}

	protected override void VisualizeEffect()
	{
		base.VisualizeEffect();
	}

	public override void UseAbility()
	{
		base.UseAbility();
		List<Entity> entitiesInPlay = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
		foreach(Entity entity in entitiesInPlay)
		{
			if(entity.locationStatus != equipedEntity.locationStatus)
			{
				continue;
			}
			
			float distance = Vector3.Distance(entity.transform.position, effectObject.transform.position);
			if(distance <= radius)
			{
				// Each settler gets a fresh MovementBuff copied from the template's tick count,
				// interval and speed increase.
				entity.ApplyBuff(new MovementBuff (movementBuff.tickCount, movementBuff.timeBetweenTicks, movementBuff.speedIncrease));
				GameObject go = Instantiate(speedboostEffect.gameObject, entity.transform.position + Vector3.up * 0.25f, speedboostEffect.transform.rotation) as GameObject;
				go.transform.SetParent(entity.transform); //Visual: Stick it to the settler!
				// The effect is removed after the buff's total run time, timeBetweenTicks
				// multiplied by tickCount.
				Destroy(go, movementBuff.timeBetweenTicks * movementBuff.tickCount);
			}
		}
		
		abilityCompleted = true;
	}

}
