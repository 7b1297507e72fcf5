/*
 * A singleton parent for entity health bars; a duplicate destroys its whole GameObject.
 * AddHealthBar clones the prefab under this transform, names it after the entity, binds it, seeds
 * it with current and maximum health, and keeps it in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthbarManager : MonoBehaviour {

	public static HealthbarManager instance;

	private List<GUI_Healthbar_Entity> healthBars = new List<GUI_Healthbar_Entity>();

	void Awake() {
		if (instance == null) {
			instance = this;
		} else {
			Destroy(this.gameObject);
		}
	}

	public GUI_Healthbar_Entity AddHealthBar(Entity entity, GUI_Healthbar_Entity healthBarPrefab) {

		GameObject healthBarObject = GameObject.Instantiate(healthBarPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;

		if (healthBarObject != null) {
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position under the new parent.
			healthBarObject.transform.SetParent(this.transform, false);
			healthBarObject.transform.name = "Healthbar_" + entity.transform.name;

			GUI_Healthbar_Entity healthBar = healthBarObject.GetComponent<GUI_Healthbar_Entity>();

			healthBar.SetEntity(entity);
			healthBar.SetHealth(entity.health, entity.maxHealth);

			healthBars.Add(healthBar);

			return healthBar;
		}

		return null;
	}
}
