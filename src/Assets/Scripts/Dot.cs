/*
 * Buff that damages its entity by damagePerTick on every tick; for example, 5 over 4 ticks deals
 * 20.
 */
using System;
using UnityEngine;

[Serializable]
public class Dot : Buff
{
	public int damagePerTick;

	public Dot(int damagePerTick, int tickCount, float timeBetweenTicks) : base(tickCount, timeBetweenTicks, null)
	{
		this.damagePerTick = damagePerTick;
	}
	protected override void Tick()
	{
		base.Tick();
		if (entity != null)
		{
			entity.Damage(damagePerTick, true);
		}
	}
}
