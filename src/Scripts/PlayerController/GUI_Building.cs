/*
 * Drives one build-menu button. In Awake it registers with the scene's GUI_BuildingManager and
 * caches BuildingMode and every GUI_Building present; half a second later it locks the buttons
 * named in buildingsToUnlock, and itself if startLocked. Each frame, unless disabled or locked, it
 * recolours according to whether BuildingMode reports enough resources. A valid click enters build
 * mode and subscribes to that building's callbacks: each placement counts toward buildLimitCount,
 * and completion unlocks the listed buttons and reports the type to the manager. Lock state is
 * simply whether lockedGameObject is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUI_Building : MonoBehaviour {

	public bool startLocked;
	public Building buildingPrefab;

	[Header("Locked/Unlocked gameobjects")]
	public GameObject lockedGameObject;
	public GameObject unlockedGameObject;
	public GameObject resourceParent;

	[TextArea(0, 10)]
	[Header("Tooltip settings")]
	public string lockedTooltip;
	[TextArea(0, 10)]
	public string unlockedTooltip;

	private GUI_BuildingManager buildingManager;
	private BuildingMode constructionManager;
	/// <summary>
	/// Snapshot taken in Awake, so buttons created later are never locked or unlocked by this one.
	/// </summary>
	private GUI_Building[] guiBuildings;
	private Button button;
	private Text[] textComponents = new Text[0];
	private ToolTip tooltip;

	private bool hasBeenBuilt = false;
	/// <summary>
	/// Counts placements, not completions, and is compared against buildLimitCount.
	/// </summary>
	private int buildingCount = 0;
	private bool disabled = false;


	/// <summary>
	/// The default of int.MaxValue leaves the button effectively unlimited.
	/// </summary>
	public int buildLimitCount = int.MaxValue;
	public BuildingType buildingType = BuildingType.Invalid;

	[Header("Buildings to unlock")]
	public List<BuildingType> buildingsToUnlock = new List<BuildingType>();

	void Awake() {
		tooltip = GetComponent<ToolTip>();
		buildingManager = FindObjectOfType<GUI_BuildingManager>();
		buildingManager.guiBuildings.Add(this);
		constructionManager = FindObjectOfType<BuildingMode>();
		guiBuildings = FindObjectsOfType<GUI_Building>();
		button = transform.GetComponentInChildren<Button>();

		if (resourceParent != null) {
			textComponents = resourceParent.GetComponentsInChildren<Text>();
		}

		if (lockedGameObject != null) {
			lockedGameObject.SetActive(false);
		}

		if (unlockedGameObject != null) {
			unlockedGameObject.SetActive(false);
		}

		// Deferring gives every GUI_Building time to run Awake, because Lock on another button
		// uses that button's cached tooltip and button.
		Invoke("Initialize", 0.5f);
	}

	void Initialize() {
		LockOtherBuildings();

		if (startLocked) {
			Lock();
		}
	}

	void Update() {
		if (disabled) {
			return;
		}

		// Locked buttons keep the gray set by Lock, so only unlocked ones are refreshed every
		// frame.
		if (!lockedGameObject.activeInHierarchy) {
			bool hasResources = constructionManager.HasResourcesToBuildBuilding(buildingPrefab);

			if (hasResources) {
				SetColor(ButtonState.UnlockedWithResources);
			}
			else {
				SetColor(ButtonState.UnlockedNoResources);
			}
		}
	}

	public void OnButtonClick() {
		
		if (constructionManager == null || buildingPrefab == null) {
			return;
		}

		bool hasResources = constructionManager.HasResourcesToBuildBuilding(buildingPrefab);

		if (!hasResources || !IsUnlocked()) {
			StaticAudioPlayer.PlaySound(MiscSounds.UI_CLICKFAIL);

			// Failure feedback fires the "Play" trigger on each resource label that has an
			// Animator.
			foreach (Text t in textComponents) {
				Animator a = t.transform.GetComponent<Animator>();
				if (a != null) {
					a.SetTrigger("Play");
				}
			}
		}
		else {
			StaticAudioPlayer.PlaySound(MiscSounds.UI_CLICK);

			Building building = constructionManager.EnterBuildMode(buildingPrefab);
			// EnterBuildMode can return null, and then no callbacks are attached; otherwise each
			// click subscribes to the new building instance only.
			if (building == null) {
				return;
			}
			building.buildingCompleteCallstack += OnBuildingComplete;
			building.buildingPlacedCallstack += OnBuildingPlaced;
		}
	}

	public void OnBuildingComplete() {
		hasBeenBuilt = true;
		// Unlocks every cached button whose type appears in this button's buildingsToUnlock.
		foreach(GUI_Building building in guiBuildings) {
			if (TypeIsUnlockabe(building.buildingType)) {
				building.Unlock();
			}
		}

		buildingManager.BuildingComplete(buildingType);
	}

	public void OnBuildingPlaced() {
		buildingCount++;

		// With buildLimitCount 1, the first placement makes the count 1, which is >= 1, so the
		// button disables; Update then returns early, so the Disabled gray stays.
		if (buildingCount >= buildLimitCount) {
			disabled = true;
			button.interactable = false;

			SetColor(ButtonState.Disabled);
		}
	}

	public bool HasBeenBuild() {
		return hasBeenBuilt;
	}

	public void OnButtonHover() {
		// Hovering hides the "unlocked" marker once the player has seen it.
		if (unlockedGameObject.activeInHierarchy) {
			unlockedGameObject.SetActive(false);
		}
	}

	public void Unlock() {
		tooltip.textTooltip = unlockedTooltip;

		buildingManager.NewBuildingAvailable();

		if (lockedGameObject != null) {
			lockedGameObject.SetActive(false);
		}

		if (unlockedGameObject != null) {
			unlockedGameObject.SetActive(true);
		}
	}

	public void Lock() {
		tooltip.textTooltip = lockedTooltip;

		if (unlockedGameObject != null) {
			unlockedGameObject.SetActive(false);
		}

		if (lockedGameObject != null) {
			lockedGameObject.SetActive(true);
		}

		ButtonState state = ButtonState.Locked;
		SetColor(state);
	}

	public bool IsUnlocked() {
		if (button != null) {
			// Returns false when no Button child was found; otherwise the button counts as
			// unlocked unless the locked marker is active.
			if (lockedGameObject.activeInHierarchy) {
				return false;
			}
			return true;
		}
		return false;
	}

	private void LockOtherBuildings() {
		foreach (GUI_Building building in guiBuildings) {
			if (TypeIsUnlockabe(building.buildingType)) {
				building.Lock();
			}
		}
	}

	private bool TypeIsUnlockabe(BuildingType type) {
		foreach (BuildingType t in buildingsToUnlock) {
			if (t == type) {
				return true;
			}
		}
		return false;
	}

	[Header("Color settings")]
	public Color noResourcesRed = Color.red;
	public Color lockedGray = Color.gray;

	private enum ButtonState {
		Locked,
		UnlockedWithResources,
		UnlockedNoResources,
		Disabled
	}
	private void SetColor(ButtonState state) {

		// ColorBlock is a struct, so this is a copy and the edits only take effect when it is
		// assigned back at the end.
		ColorBlock c = button.colors;

		switch (state) {
			case ButtonState.Locked:
				
				// Multiplying brightens all channels, alpha included; gray (0.5, 0.5, 0.5, 1)
				// times 1.5 gives (0.75, 0.75, 0.75, 1.5).
				c.normalColor =  lockedGray * 1.5f;
				c.highlightedColor = lockedGray;
				c.pressedColor = lockedGray;

				if (resourceParent != null) {
					resourceParent.SetActive(false);
				}

				break;


			case ButtonState.UnlockedWithResources:
				
				c.normalColor = Color.white;
				c.highlightedColor = lockedGray;
				c.pressedColor = Color.white;

				if (resourceParent != null) {
					resourceParent.SetActive(true);
					foreach (Text t in textComponents) {
						t.color = Color.white;
					}
				}

				break;


			case ButtonState.UnlockedNoResources:

				c.normalColor = noResourcesRed;
				c.highlightedColor = noResourcesRed;
				c.pressedColor = lockedGray;

				if (resourceParent != null) {
					resourceParent.SetActive(true);
					foreach (Text t in textComponents) {
						t.color = noResourcesRed;
					}
				}

				break;

			case ButtonState.Disabled:

				// Only this state also tints the Image directly, rather than relying on the
				// ColorBlock alone.
				button.image.color = lockedGray;

				c.normalColor = lockedGray;
				c.highlightedColor = lockedGray;
				c.pressedColor = lockedGray;

				if (resourceParent != null) {
					resourceParent.SetActive(false);
				}

				break;
		}

		button.colors = c;
	}

}
