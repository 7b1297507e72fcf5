/// <summary>
/// Building kinds that can be built, with Invalid as a no-building value.
/// </summary>
public enum BuildingType
{
	Blacksmith,
	Farm,
	Tower,
	Sawmill,
	Masonry,
	Smeltery,
	HealersHut,
	BearTrap,
	Mine,
	Loadout,
	Invalid
}
