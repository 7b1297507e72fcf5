// Stands in for Unity's KeyCode enum (keyboard keys and mouse buttons).
namespace UnityEngine
{
	/// <summary>
	/// Only a few of Unity's keys.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		B = 98,
		G = 103,
		N = 110,
		P = 112,
		Q = 113,
		UpArrow = 273,
		DownArrow = 274,
		LeftShift = 304,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324
	}
}
