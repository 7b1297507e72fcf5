/*
 * Drives the game HUD from one scene-wide instance. It tracks a UI mode, draws a delayed tooltip
 * beside the cursor in OnGUI, and totals the resources of the selected settlers into the
 * bottom-left inventory. It also mirrors base storage into the storage inventory and food bar, and
 * updates the day/night slider and the camera-layer button sprite. Other systems push updates
 * through the static instance: for example, DayNightManager calls RefreshDayNightSlider every
 * frame and SetDaysSurvived at each dawn. Every frame, Update also writes into
 * GameManager.MouseOverUI whether the pointer is over an EventSystem object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIManager : MonoBehaviour {

    /// <summary>
    /// Start casts GameManager.GetGameState() to this enum, so the position of each member decides
    /// which game-state integer it matches (0 Default, 1 Build, 2 Skill).
    /// </summary>
    private enum UI_State {
        Default,
        Build,
        Skill
    }

    private enum UI_Selected {
        None,
        Settler
    }

    UI_State uiState;
    UI_Selected uiSelected;

    public GameObject winScreenAddon;

    public GUI_GearSelection gearSelection;

    public EventSystem eventsystem;

    public GameObject skillMenu;
    public GUIStyle guiStyle;

    public PanelManager panelManager;
    public GUI_PopupManager popupManager;

    public GameObject rightDisplay;
    public GameObject leftDisplay;

    /* Buildings */

    public GUI_Building watchTowerButton;

    [Header("Switch Layer Button")]
    public Image switchButton;
    public Sprite switchToIslandSprite;
    public Sprite switchToJungleSprite;
    CameraSwitch cameraSwitch;

    /* Items */
    [Header("Inventory")]
    public GUI_Inventory storageInventory;
    public GUI_Inventory_Common bottomLeftInventory;

    public GUI_SliderScript foodBar;

    /* Day & Night */

    [Header("Day & Night GUI")]
    public Text daysSurvived;
    public Slider dayNightSlider;
    public Sprite sunSprite;
    public Sprite sunSetSprite;
    public Sprite moonSprite;

	/// <summary>
	/// The getter fills the backing field lazily with FindObjectOfType, so a caller can get the
	/// scene object even before its Awake has run. It returns null when no GUIManager exists in the
	/// scene.
	/// </summary>
	private static GUIManager theInstance;
    public static GUIManager instance
    {
        get{
            if(theInstance == null){
                theInstance = FindObjectOfType<GUIManager>();
            }
            return theInstance;
        }
    }

    /// <summary>
    /// The first GUIManager to wake registers itself. A later one destroys its own GameObject, so
    /// only one HUD answers calls through instance.
    /// </summary>
    void Awake() {
        if(theInstance == null) {
            theInstance = this;
        } else {
            Destroy(gameObject);
        }

        cameraSwitch = FindObjectOfType<CameraSwitch>();

        // The food bar measures base food against a fixed maximum of 50. RefreshBaseStorageStats
        // only sets its value.
        foodBar.SetMaxCapacity(50);
    }

	void Start () {
        uiState = (UI_State)GameManager.GetGameState();

        if(skillMenu != null) {
            skillMenu.SetActive(false);
        }

        // Passing null puts the bottom-left inventory into its empty-selection state and clears
        // the popup selection.
        DisplaySelectedSettlers(null);

        RefreshBaseStorageStats();
	}

    void Update() {
        MouseOverUI();
        UIStateStuff();
    }

    void OnGUI() {
        SetToolTipPosition();
    }

    /// <summary>
    /// Runs inside OnGUI. The text is measured with GUILayoutUtility.GetRect and padded by 10 in
    /// width and 20 in height. The box flips to the left of or above the cursor when the cursor is
    /// past three quarters of the screen. Screen.width / 4 is integer division: on 1920x1080 the
    /// limits are 1440 and 810. Example: a 100x20 label becomes 110x40. With the mouse at (1500,
    /// 300), x = 1500 - 110 = 1390 and y = 300 + 40 = 340.
    /// </summary>
    void SetToolTipPosition() {
        if(currentToolTipText != string.Empty && !string.IsNullOrEmpty(currentToolTipText)) {
            float tooltipX = Event.current.mousePosition.x;
            float tooltipY = Event.current.mousePosition.y;

            Rect labelRect = GUILayoutUtility.GetRect(new GUIContent(currentToolTipText), "label");

            float width = labelRect.width + 10;
            float height = labelRect.height + 20;

            // GUI mouse coordinates grow downward, so a large y means the cursor is near the
            // bottom edge.
            if(tooltipX > (Screen.width / 4) * 3) {
                tooltipX -= width;
            } else {
                tooltipX += width / 4;
            }

            if(tooltipY > (Screen.height / 4) * 3) {
                tooltipY -= height;
            } else {
                tooltipY += height;
            }

            GUI.TextArea(new Rect(tooltipX, tooltipY, width, height), currentToolTipText, guiStyle);
        }
    }

    void OnMouseOver() {
       
    }

    void MouseOverUI() {
        GameManager.MouseOverUI = eventsystem.IsPointerOverGameObject();
    }

    void UIStateStuff() {
        switch (uiState)
        {
            case UI_State.Default:
                {
                    break;
                }
            case UI_State.Build:
                {
                    break;
                }
            case UI_State.Skill:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Switches between Skill and Default and shows or hides skillMenu to match. From Build, it
    /// goes to Skill rather than to Default.
    /// </summary>
    public void ToggleSkillMenu() {
        if(uiState != UI_State.Skill) {
            uiState = UI_State.Skill;
            skillMenu.SetActive(true);
        } else if(uiState == UI_State.Skill) {
            uiState = UI_State.Default;
            skillMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Only changes uiState between Build and Default. From Skill it goes to Build, and skillMenu
    /// is left as it is.
    /// </summary>
    public void ToggleBuildMenu() {
        if(uiState != UI_State.Build) {
            uiState = UI_State.Build;
        } else if(uiState == UI_State.Build) {
            uiState = UI_State.Default;
        }
    }

    /*
     *      Tooltip
     */

    string currentToolTipText;

    /// <summary>
    /// StopAllCoroutines cancels any pending ToolTipDelay, so only the most recent request is
    /// applied, after its own delay. The old text stays on screen until then. Passing an empty
    /// string hides the tooltip once the delay ends, because SetToolTipPosition skips empty text.
    /// </summary>
    public void SetToolTipText(float delay, string toolTip) {
        StopAllCoroutines();

        StartCoroutine(ToolTipDelay(delay, toolTip));
    }

    IEnumerator ToolTipDelay(float delay, string newToolTip) {
        yield return new WaitForSeconds(delay);
        currentToolTipText = newToolTip;
    }

    /*
     *      SETTLERS
     */
    public void SetSettlerToDisplay(int index) {
    }
    /// <summary>
    /// Forwards the selection to the popup manager first. Null or an empty list zeroes the four
    /// resource counts and sets the capacity bar to 1 of 1. Otherwise it sums food, wood, stone,
    /// ore and maxCapacity over every settler, and the bar shows the sum of the four resources.
    /// Example: two settlers with capacity 10 each, one carrying 3 wood and the other 2 stone and 1
    /// ore, give a bar of 6 of 20.
    /// </summary>
    public void DisplaySelectedSettlers(List<Settler> selectedSettlers) {
        popupManager.SelectSettlers(selectedSettlers);

        if(selectedSettlers == null || selectedSettlers.Count <= 0) {
            bottomLeftInventory.SetFood(0, false);
            bottomLeftInventory.SetWood(0, false);
            bottomLeftInventory.SetStone(0, false);
            bottomLeftInventory.SetOre(0, false);
            bottomLeftInventory.capacityBar.SetMaxCapacity(1);
            bottomLeftInventory.capacityBar.SetValue(1);
        } else {
            int foodCount = 0;
            int woodCount = 0;
            int stoneCount = 0;
            int oreCount = 0;
            int maxCapacity = 0;

            foreach (Settler settler in selectedSettlers) {
                foodCount += settler.storage.GetTotalResourceAmount(ResourceType.Food);
                woodCount += settler.storage.GetTotalResourceAmount(ResourceType.Wood);
                stoneCount += settler.storage.GetTotalResourceAmount(ResourceType.Stone);
                oreCount += settler.storage.GetTotalResourceAmount(ResourceType.Ore);
                maxCapacity += settler.storage.maxCapacity;
            }


            bottomLeftInventory.SetFood(foodCount, false);
            bottomLeftInventory.SetWood(woodCount, false);
            bottomLeftInventory.SetStone(stoneCount, false);
            bottomLeftInventory.SetOre(oreCount, false);
            bottomLeftInventory.capacityBar.SetMaxCapacity(maxCapacity);
            bottomLeftInventory.capacityBar.SetValue(foodCount + woodCount + stoneCount + oreCount);
        }
    }
    /// <summary>
    /// Reads seven resource totals from StorageManager. Food is read once and feeds both the food
    /// bar and the storage inventory.
    /// </summary>
    public void RefreshBaseStorageStats() {
        int foodAmount = StorageManager.instance.GetTotalResourceAmount(ResourceType.Food);
        foodBar.SetValue(foodAmount);
        storageInventory.SetFood(foodAmount, false);
        storageInventory.SetWood(StorageManager.instance.GetTotalResourceAmount(ResourceType.Wood), false);
        storageInventory.SetOre(StorageManager.instance.GetTotalResourceAmount(ResourceType.Ore), false);
        storageInventory.SetStone(StorageManager.instance.GetTotalResourceAmount(ResourceType.Stone), false);

        storageInventory.SetPlank(StorageManager.instance.GetTotalResourceAmount(ResourceType.Plank), false);
        storageInventory.SetSlab(StorageManager.instance.GetTotalResourceAmount(ResourceType.Slab), false);
        storageInventory.SetIngot(StorageManager.instance.GetTotalResourceAmount(ResourceType.Ingot), false);
    }

    /*
     *      DAY & NIGHT
     */
    public void RefreshDayNightSlider() {
        // The slider shows the fraction of the whole day cycle that has passed. The sprite is then
        // picked from the current phase, and any other phase value keeps the previous sprite.
        dayNightSlider.value = DayNightManager.instance.GetCurrentTimeNormalized();

        if(DayNightManager.instance.currentTimeOfDay == TimeOfDay.Day) {
            dayNightSlider.image.sprite = sunSprite;
        } else if(DayNightManager.instance.currentTimeOfDay == TimeOfDay.Evning) {
            dayNightSlider.image.sprite = sunSetSprite;
        }else if(DayNightManager.instance.currentTimeOfDay == TimeOfDay.Night) {
            dayNightSlider.image.sprite = moonSprite;
        }
    }

    /*
     *      Right
     */
    public void ShowRightDisplay() {
        rightDisplay.SetActive(true);
    }

    /*
     *      LEFT
     */

    public void ShowLeftDisplay() {
        leftDisplay.SetActive(true);
    }

    public void HideLeftDisplay() {
        leftDisplay.SetActive(false);
    }

    /*
     *      IF NO SETTLER UI
     */

    public void HideRightDisplay() {
        rightDisplay.SetActive(false);
    }

    /*
     *      DAY, NIGHT & WIN
     */

    /* DAY */
    public void SetDaysSurvived(int daysSurvived) {
        // Shows whatever number it is given. DayNightManager starts its counter at -1 and raises
        // it at each dawn, so the first dawn reads "Day 0".
        this.daysSurvived.text = "Day " + daysSurvived;
    }

    /// <summary>
    /// Does nothing when Awake found no CameraSwitch. Otherwise it switches the layer and then
    /// refreshes the button to match the new location.
    /// </summary>
    public void SwitchCameraLayer() {
        if(cameraSwitch == null) return;

        cameraSwitch.SwitchLayer();
        UpdateSwitchLayerButton();
    }

    /// <summary>
    /// The button shows where a press will lead: on the island it shows the jungle sprite, and in
    /// any other location the island sprite.
    /// </summary>
    public void UpdateSwitchLayerButton() {
        if (cameraSwitch.locationStatus == LocationStatus.ON_ISLAND) {
            switchButton.sprite = switchToJungleSprite;
        } else {
            switchButton.sprite = switchToIslandSprite;
        }
    }

}
