/// <summary>
/// Animation states for special abilities, one per weapon or creature, plus None.
/// </summary>
public enum AbilitiesAnimationStates
{
	Machete_Special,
	Hammer_Special,
	Musket_Special,
	Mortar_Special,
	Bear_Special,
	Beetle_Special,
	None
}
