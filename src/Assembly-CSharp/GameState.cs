/// <summary>
/// Input modes: default play, building placement, loadout, or aiming an ability.
/// </summary>
public enum GameState
{
	Default,
	Build,
	Loadout,
    TargetingAbillity
}
