/*
 * Base for timed effects on an Entity. Initialize binds the entity and can spawn an icon, which is
 * set to be destroyed when the effect ends. Update, when called each frame, counts time toward
 * ticks and calls the overridable Tick; the buff is complete once tickCount ticks have fired.
 */
using System;
using UnityEngine;

[Serializable]
public class Buff
{
	[Header("General buff info")]
	[Tooltip("Optional")]
	public GameObject iconPrefab;
	public int tickCount;
	public float timeBetweenTicks;
	protected Entity entity;
	GameObject icon;
	int currentTickCount;
	float timer;

	public Buff(int tickCount, float timeBetweenTicks, GameObject iconPrefab = null)
	{
		this.tickCount = tickCount;
		this.timeBetweenTicks = timeBetweenTicks;
		this.iconPrefab = iconPrefab;
		currentTickCount = 0;
		timer = 0.0f;
	}

	public void Update()
	{
		if (icon != null)
		{
			// Uses entity, so Initialize must have run before Update while an icon exists.
			icon.transform.position = Camera.main.WorldToScreenPoint(entity.transform.position + Vector3.up * 4.5f);
		}

		if (!IsComplete())
		{
			timer += Time.deltaTime;
			// At most one tick fires per call, and subtracting keeps the leftover time; for
			// example, an interval of 1.0 with the timer at 1.3 leaves 0.3.
			if (timer >= timeBetweenTicks)
			{
				timer -= timeBetweenTicks;
				currentTickCount++;
				Tick();
			}
		}
	}
	public virtual void Initialize(Entity entity)
	{
		this.entity = entity;
		if (iconPrefab != null)
		{
			icon = BuffManager.AttachIconToEntity(entity, iconPrefab);
			// The icon lives for the whole duration; for example, 4 ticks of 0.5 s gives 2 s.
			BuffManager.RemoveIcon(icon, tickCount * timeBetweenTicks);
		}
	}

	public bool IsComplete()
	{
		return currentTickCount >= tickCount;
	}
	protected virtual void Tick() { }
}
