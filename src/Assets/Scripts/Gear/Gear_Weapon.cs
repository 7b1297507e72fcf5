/*
 * Deals fixed damage to a target only when it is within reach of the attacker, and can also push
 * the target back.
 */
using UnityEngine;

public class Gear_Weapon : Gear_Item {
	[Header("Auto attack info")]
	public int damage;
	public float autoAttackRange;
	public float reach;
	public float attackSpeed;

	[Header("Knockback:")]
	public bool knockBack;
	public float knockbackDistance;

	[Header("Swoosh Effect -Trail renderer")]
	public bool swooshEffect;

	public virtual void Attack (Entity attacker, Entity target) 	{
		float distance = Vector3.Distance(attacker.transform.position, target.transform.position);
		if (distance > reach) {
			return;
		}
		target.Damage(damage, true);

		if (knockBack) {
			// The push direction runs from the attacker to the target, so the target is pushed
			// away from the attacker.
			target.SwitchToKnockBack(target.transform.position- attacker.transform.position, knockbackDistance);
		}
	}

	protected override void VisualizeEffect() {
		base.VisualizeEffect();
	}
}
