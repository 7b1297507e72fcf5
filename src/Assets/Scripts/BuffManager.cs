/*
 * Keeps the scene BuffManager's transform in a static field, so buffs can create icon objects
 * under it through static calls and schedule their removal.
 */
using UnityEngine;

public class BuffManager : MonoBehaviour
{
	static Transform self;

	void Awake()
	{
		self = transform;
	}

	public static GameObject AttachIconToEntity(Entity entity, GameObject iconPrefab)
	{
		GameObject iconGameObject = Instantiate(iconPrefab, Vector3.zero, iconPrefab.transform.rotation) as GameObject;
		// self is set in Awake, so a BuffManager must have awakened before the first icon is
		// attached.
		iconGameObject.transform.SetParent(self);
		iconGameObject.transform.position = Camera.main.WorldToScreenPoint(entity.transform.position + Vector3.up * 2.0f);
		iconGameObject.transform.localScale = iconPrefab.transform.localScale;
		return iconGameObject;
	}

	public static void RemoveIcon(GameObject icon, float time = 0.0f)
	{
		Destroy(icon, time);
	}
}
