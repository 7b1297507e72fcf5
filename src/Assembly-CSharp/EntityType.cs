/// <summary>
/// Tells whether an entity is one of the player's settlers or an enemy.
/// </summary>
public enum EntityType
{
	Settler,
	Enemy
}
