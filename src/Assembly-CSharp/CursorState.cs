/// <summary>
/// Cursor looks for each kind of pointer action, resource and refined material.
/// </summary>
public enum CursorState
{
	Default,
	Attack,
	Wood,
	Stone,
	Iron,
	Food,
	Heal,
	Revive,
	AttackMove,
	Interaction,
	Plank,
	CutStone,
	Ingot
}
