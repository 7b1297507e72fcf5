/// <summary>
/// UI panels that can be switched to, with INVALID as a no-panel value.
/// </summary>
public enum PanelType
{
	Construction,
	Loadout,
	Pause,
	Lose,
    Win,
	INVALID
}
