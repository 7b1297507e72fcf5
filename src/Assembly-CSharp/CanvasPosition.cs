/// <summary>
/// Two canvas places an item can sit in: inventory or base storage.
/// </summary>
public enum CanvasPosition
{
	Inventory,
	BaseStorage
}
