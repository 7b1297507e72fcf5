/// <summary>
/// Activity states a unit can be in, from idle and working through combat and death, ending with
/// None.
/// </summary>
public enum EntityState
{
	Idle,
	Travel,
	Combat,
	Collect,
	Gather,
	Deposit,
	Custom,
	Construct,
	Elevator,
	Dead,
	Incapacitated,
	Heal,
	Revive,
	Refine,
	Trap,
	Tower,
	Fly,
	Raid,
	Loadout,
	Ability,
	Escape,
	Knockback,
	StandBefore,
    None

}
