/// <summary>
/// Ambient sound sets for the island, jungle day and jungle night, plus NONE.
/// </summary>
public enum AmbientSounds {ISLAND,JUNGLE_DAY,JUNGLE_NIGHT,NONE}
