/*
 * Beetle weapon that defers both Awake and Attack to the base weapon behaviour unchanged.
 */
using UnityEngine;

public class Gear_BeetleWeapon :  Gear_Weapon
{
	protected override void Awake() 
	{
		base.Awake();
	}
	
	public override void Attack (Entity attacker, Entity target)
	{
		base.Attack (attacker, target);
	}
	
}
