/*
 * Holds the inspector references for a settler's gear panel. SetText replaces a stat label and,
 * when animation is requested and an animator is assigned, fires "refresh" only if the text
 * actually differs.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GUI_StatItem {
	public Image image;
	public Text stat;

	[Tooltip("Does not need to be set. Animates on stat changed")]
	public Animator imageAnimator;


	public void SetText(string text, bool animate) {
	
		if (animate && imageAnimator != null && stat != null) {
			if (text != stat.text) {
				imageAnimator.SetTrigger("refresh");
			}
		}

		if (stat != null) {
			stat.text = text;
		}
	}
}

public class GUI_GearInterface : MonoBehaviour {

	public GUI_GearSelection gearSelection;
	public Image handEquipmentImage;
	public Image bodyEquipmentImage;
	public Text settlerName;

	[HideInInspector]
	public Gear gear;

	public void SetName(string name) {
		settlerName.text = name;
	}
}
