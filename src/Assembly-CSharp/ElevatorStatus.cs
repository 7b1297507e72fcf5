/// <summary>
/// Elevator states: resting in the jungle or on the island, moving either way, or full.
/// </summary>
public enum ElevatorStatus
{
	IN_JUNGLE,
	ON_ISLAND,
	MOVING_UP,
	MOVING_DOWN,
	FULL
}
