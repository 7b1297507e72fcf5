/*
 * Keeps a singleton pool of inactive flying-item copies and launches them toward storage or
 * inventory icons on the canvas. Awake builds the pool from the prefabs in items. SpawnItem
 * resolves the start and target positions and starts the Spawn coroutine. After the delay, Spawn
 * takes a copy from GetFromPool and gives it its target. A FlyingItem deactivates itself through
 * ReturnToPool on arrival, which frees it for reuse, and pool order decides which copy is picked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FlyingItemManager : MonoBehaviour {

	public static FlyingItemManager instance;

	private List<FlyingItem> pool = new List<FlyingItem>();

	[Header("Targets")]
	public RectTransform baseStorage_food;
	public RectTransform baseStorage_wood;
	public RectTransform baseStorage_stone;
	public RectTransform baseStorage_ore;
	public RectTransform baseStorage_plank;
	public RectTransform baseStorage_slab;
	public RectTransform baseStorage_ingot;
	public RectTransform inventory_food;
	public RectTransform inventory_ore;
	public RectTransform inventory_stone;
	public RectTransform inventory_wood;


	[Header("Flying items")]
	public List<FlyingItem> items = new List<FlyingItem>();
	public int poolCountPerObject = 20;

	// Use this for initialization
	void Awake () {

		// Only the first manager becomes instance; a later one destroys its whole GameObject and
		// builds no pool.
		if (instance == null) {
			instance = this;
		}
		else {
			Destroy(this.gameObject);
			return;
		}

		foreach (FlyingItem item in items) {

			// With three prefabs and poolCountPerObject 20, this creates 60 inactive copies
			// parented under the manager.
			for (int i = 0; i < poolCountPerObject; ++i) {

				GameObject newItem = GameObject.Instantiate(item.gameObject, this.transform.position, item.transform.rotation) as GameObject;
				newItem.transform.SetParent(this.transform);

				newItem.transform.localScale = item.transform.localScale;

				newItem.SetActive(false);
				FlyingItem flyingItem = newItem.GetComponent<FlyingItem>();

				pool.Add(flyingItem);
			}
		}
	
	}

	public void SpawnItem(ResourceType typeToSpawn, Vector3 spawnPositionWorld, CanvasPosition targetPoint, float timeDelay = 0) {
		// The world point becomes a screen point with z cleared, and Spawn later writes that value
		// directly to the item's transform.position.
		Vector3 spawnPosition = Camera.main.WorldToScreenPoint(spawnPositionWorld);
		spawnPosition.z = 0f;

		RectTransform targetPosition = GetPositionFromTarget(targetPoint, typeToSpawn);

		StartCoroutine(Spawn(typeToSpawn, spawnPosition, targetPosition, timeDelay));
	}

	public void SpawnItem(ResourceType typeToSpawn, CanvasPosition spawnPoint, CanvasPosition targetPoint, float timeDelay) {

		// Here the start is the position of the RectTransform that spawnPoint maps to for this
		// resource type.
		Vector3 spawnPosition = this.GetPositionFromTarget(spawnPoint, typeToSpawn).transform.position;
		RectTransform targetPosition = GetPositionFromTarget(targetPoint, typeToSpawn);

		StartCoroutine(Spawn(typeToSpawn, spawnPosition, targetPosition, timeDelay));
	}
	
	public void ReturnToPool(FlyingItem returnedItem) {
		returnedItem.gameObject.SetActive(false);
	}

	private IEnumerator Spawn(ResourceType typeToSpawn, Vector3 spawnPos, RectTransform targetPos, float timeDelay) {

		yield return new WaitForSeconds(timeDelay);

		FlyingItem item = GetFromPool(typeToSpawn);

		// A null target, meaning a type with no icon for that CanvasPosition, puts the item
		// straight back into the pool; null from GetFromPool means no copy of this type exists.
		if (item != null) {
			item.transform.position = spawnPos; 
			if (targetPos != null) {
				item.SetTargetPosition(targetPos);
			}
			else {
				ReturnToPool(item);
			}
		}
	}

	private FlyingItem GetFromPool(ResourceType type) {

		//First add to active items
		foreach (FlyingItem item in pool) {
			if (item.gameObject.activeInHierarchy) continue;

			if (item.type == type) {
				item.gameObject.SetActive(true);
				return item;
			}
		}

		//If all active items are used, use the first that is already used.
		foreach(FlyingItem item in pool) {
			if (item.type == type) {
				item.gameObject.SetActive(true);
				return item;
			}
		}

		return null;
	}

	private RectTransform GetPositionFromTarget(CanvasPosition target, ResourceType resourceType) {

		// BaseStorage maps seven resource types; any other CanvasPosition maps only Food, Ore,
		// Stone and Wood, so Plank toward the inventory, for example, returns null.
		if (target == CanvasPosition.BaseStorage) {
			switch (resourceType) {
				case ResourceType.Food:
					return baseStorage_food;
				case ResourceType.Wood:
					return baseStorage_wood;
				case ResourceType.Stone:
					return baseStorage_stone;
				case ResourceType.Ore:
					return baseStorage_ore;
				case ResourceType.Plank:
					return baseStorage_plank;
				case ResourceType.Slab:
					return baseStorage_slab;
				case ResourceType.Ingot:
					return baseStorage_ingot;
			}
		}
		else {
			switch (resourceType) {
				case ResourceType.Food:
					return inventory_food;
				case ResourceType.Ore:
					return inventory_ore;
				case ResourceType.Stone:
					return inventory_stone;
				case ResourceType.Wood:
					return inventory_wood;
			}
		}

		return null; 
	}
}
