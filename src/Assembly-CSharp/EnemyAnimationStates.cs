/// <summary>
/// Enemy animation states, from movement and combat to abilities, with None last.
/// </summary>
public enum EnemyAnimationStates
{
	Walking,
	Idle,
	Die,
	Attacking,
	Eating,
	Flying,
	Ability,
	None
}
