/*
 * Extends the entity health bar for settlers, showing a revive marker while health is 0 or below
 * and adding tooltips at runtime to the marker and the capacity bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_Healthbar_Settler : GUI_Healthbar_Entity {

	public Image handEquipmentImage;
	public Image bodyEquipmentImage;
	public Image reviveImage;

	public GUI_SliderScript capacityBar;

	protected override void Start() {
		// Base Start must run first, because it finds the CameraSwitch and the RectTransform that
		// base Update uses.
		base.Start();

		reviveImage.gameObject.SetActive(false);

		ToolTip reviveTooltip = reviveImage.gameObject.AddComponent<ToolTip>();
		reviveTooltip.textTooltip = "This settler in incapacitated\nand needs medical attention.";


		ToolTip barTooltip = capacityBar.gameObject.AddComponent<ToolTip>();
		barTooltip.textTooltip = "Health and Inventory bar";
	}



	protected override void Update() {
		base.Update();

		if (entity == null) {
			return;
		}

		Settler settler = entity as Settler;

		if (settler == null) {
			return;
		}

		if (settler.health <= 0) {
			reviveImage.gameObject.SetActive(true);
		} else {
			reviveImage.gameObject.SetActive(false);
		}
	}

	public void SetGear(Settler settler) {

		if (settler == null) {
			return;
		}
	}

}
