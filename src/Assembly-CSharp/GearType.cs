/// <summary>
/// Weapons, tools and wearable gear a unit can carry, with Invalid last.
/// </summary>
public enum GearType
{
	Machete,
	Hammer,
	Musket,
	Mortar,
	Axe,
	PickAxe,
	Backpack,
	Medpack,
	Armor,
	WorkHammer,
	Spit,
	Invalid


}
