/// <summary>
/// Settler animation states covering work, healing, death, ranged and melee attacks, with None.
/// </summary>
public enum SettlerAnimationStates
{
	Walking,
	Gathering,
	Idle,
	Healing,
	Reviving,
	Dead,
	Incapacitated,
	Attack_Ranged,
	Attack_Meele,
	Ability,
	None
}
