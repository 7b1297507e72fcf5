/// <summary>
/// Where a unit is: on the island, in the jungle, or inside the elevator.
/// </summary>
public enum LocationStatus
{
	ON_ISLAND,
	IN_JUNGLE,
	IN_ELEVATOR
}
