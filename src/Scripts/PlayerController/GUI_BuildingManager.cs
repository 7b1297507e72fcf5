/*
 * Records which building types have been completed for the win check, and owns the "new building"
 * indicator. Awake seeds one unbuilt entry for each BuildingType value from 0 to 9.
 * BuildingComplete marks matching entries, CheckWinCondition is true once all ten are marked, and
 * BuildingsLeftToBuild lists the unbuilt types one per line.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuidlingsBuild {
	public BuildingType type;
	public bool buildt;

	public BuidlingsBuild(BuildingType _type, bool _buildt) {
		type = _type;
		buildt = _buildt;
	} 
}

public class GUI_BuildingManager : MonoBehaviour {
	
	public GameObject newBuildingIcon;

	private List<BuidlingsBuild> buildingsBuildt;
	public List<GUI_Building> guiBuildings = new List<GUI_Building>();

	void Awake() {
		buildingsBuildt = new List<BuidlingsBuild>();
		for (int i = 0; i < 10; i++) {
			buildingsBuildt.Add(new BuidlingsBuild((BuildingType)i, false));
		}

		if (newBuildingIcon != null) {
			newBuildingIcon.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void NewBuildingAvailable() {
		if (newBuildingIcon == null) {
			return;
		}

		// While the icon is already showing, further unlocks raise no extra notification or sound.
		if (!newBuildingIcon.activeInHierarchy) {
			newBuildingIcon.SetActive(true);
			GUI_NotificationManager.instance.AddNewBuildingNotification();

			StaticAudioPlayer.PlaySound(MiscSounds.BUILDINGS_UNLOCKED);
		}
	}

	public void BuildingComplete(BuildingType type) {

		foreach (BuidlingsBuild b in buildingsBuildt) {
			if (b.type == type) {
				b.buildt = true;
			}
		}
	}

	public bool CheckWinCondition() {

		foreach (BuidlingsBuild b in buildingsBuildt) {
			if (!b.buildt) {
				return false;
			}
		}
		
		return true;
	}

	public string BuildingsLeftToBuild() {
		string report = string.Empty;

		foreach(BuidlingsBuild b in buildingsBuildt) {
			if (!b.buildt) {
				report += b.type.ToString() + "\n";
			}
		}

		return report;
	}
}
