/*
 * Buff that raises its entity's speed by speedIncrease when initialized and removes it on the
 * final tick.
 */
using System;
using UnityEngine;

[Serializable]
public class MovementBuff : Buff
{
	[Header("Movement speed info")]
	public float speedIncrease;
	
	public MovementBuff(int tickCount, float timeBetweenTicks, float speedIncrease) : base(tickCount, timeBetweenTicks, null)
	{
		this.speedIncrease = speedIncrease;
	}
	public override void Initialize(Entity entity)
	{
		base.Initialize(entity);
		entity.SetSpeed(entity.GetSpeed() + speedIncrease);
	}
	protected override void Tick()
	{
		base.Tick();
		// Earlier ticks change nothing; for example, a speed of 3 raised by 2 stays 5 until the
		// last tick, then returns to 3.
		if (IsComplete() && entity != null)
		{
			entity.SetSpeed(entity.GetSpeed() - speedIncrease);
		}
	}
}
