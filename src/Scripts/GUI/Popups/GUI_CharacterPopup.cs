/*
 * Drives one slide-in status panel bound to a single settler. AttachSettler binds the settler and
 * subscribes to its attack alerts. Each frame, Update eases popupParent toward the Y value of the
 * current PopupState, and Refresh copies health, carry load, name and equipment state into the
 * widgets, detaching if the settler is gone or dead. Show, Hide, pointer hover and damage alerts
 * move the panel between the three states. A click selects the settler and centres the camera on
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public enum PopupState { Hidden, SemihVisible, Visible }

public class GUI_CharacterPopup : MonoBehaviour
{
    public GUI_SliderScript hpBar;
    public GUI_SliderScript carryCapacityBar;
    public Text name;
    public Image portraitImage;
    public Image downedImage;
    public Button handEquipmentButton;
    public Button bodyEquipmentButton;
    public Image handEquipmentImage;
    public Image bodyEquipmentImage;
    public Image alertAttackImage;
    public RectTransform popupParent;
    public Text handCooldownText;
    public Text bodyCooldownText;

    /// <summary>
    /// Only Show sets Visible. Hover and damage alerts only raise Hidden to SemihVisible and lower
    /// it back, so they never pull down a Visible popup.
    /// </summary>
    public PopupState state = PopupState.Hidden;

    /// <summary>
    /// Anchored Y targets for each state; movementSpeed scales the per-frame lerp factor.
    /// </summary>
    public float hiddenYValue;
    public float semihVisibleYValue;
    public float visibleYValue;
    public float movementSpeed;

    Settler settler;
    SettlerSelection settlerSelection;
    /// <summary>
    /// True between AttachSettler and DetachSettler; Update does nothing while it is false.
    /// </summary>
    bool attached;

    ToolTip handEquipmentToolTip;
    ToolTip bodyEquipmentToolTip;
    CameraSwitch cameraSwitch;
    CameraMovement cameraMovement;

    void Awake()
    {
        cameraSwitch = FindObjectOfType<CameraSwitch>();
        cameraMovement = FindObjectOfType<CameraMovement>();
        settlerSelection = FindObjectOfType<SettlerSelection>();
        // The panel stays inactive until a settler is attached.
        popupParent.gameObject.SetActive(false);
        alertAttackImage.gameObject.SetActive(false);
        handEquipmentToolTip = handEquipmentButton.gameObject.GetComponent<ToolTip>();
        if(handEquipmentToolTip == null)
        {
            Debug.LogError("No handEquipmentToolTip!");
        }
        bodyEquipmentToolTip = bodyEquipmentButton.gameObject.GetComponent<ToolTip>();
        if (bodyEquipmentToolTip == null)
        {
            Debug.LogError("No bodyEquipmentToolTip!");
        }
    }

    void Update()
    {
        if (!attached)
        {
            return;
        }

        switch (state)
        {
            case PopupState.Hidden: HiddenUpdate(); break;
            case PopupState.SemihVisible: SemihVisibleUpdate(); break;
            case PopupState.Visible: VisibleUpdate(); break;
        }

        // Refresh runs after the movement step and may detach the settler, which deactivates the
        // panel.
        Refresh();
    }

    public Settler GetSettler()
    {
        return settler;
    }

    public bool HasSettlerAttached()
    {
        return attached;
    }

    public void AttachSettler(Settler settler)
    {
        // A popup holds one settler, so attaching to an occupied popup is ignored and callers look
        // for a free one first.
        if (attached)
        {
            return;
        }

        this.settler = settler;
        // Paired with the unsubscribe in DetachSettler, so a freed popup stops receiving its old
        // settler's alerts.
        this.settler.attackAlerts += SettlerDamaged;
        attached = true;

        SettlerInfo info = settler.GetComponent<SettlerInfo>();
        if(info != null)
        {
            portraitImage.sprite = info.portraitSprite;
        }

        popupParent.gameObject.SetActive(true);
    }

    public void DetachSettler()
    {
        if (!attached)
        {
            return;
        }

        settler.attackAlerts -= SettlerDamaged;
        settler = null;
        attached = false;

        popupParent.gameObject.SetActive(false);
    }

    public void Show()
    {
        state = PopupState.Visible;
    }

    public void Hide()
    {
        // A SemihVisible popup, raised by hover or a damage alert, is left as it is; pointer exit
        // or ResetDamaged lowers it later.
        if (state != PopupState.SemihVisible)
        {
            state = PopupState.Hidden;
        }
    }

    public void SettlerDamaged()
    {
        alertAttackImage.gameObject.SetActive(true);
        if (state == PopupState.Hidden)
        {
            state = PopupState.SemihVisible;
        }
        // Restarting the timer keeps the alert up until two seconds after the most recent hit.
        CancelInvoke("ResetDamaged");
        Invoke("ResetDamaged", 2);
    }

    void ResetDamaged()
    {
        alertAttackImage.gameObject.SetActive(false);
        if (state == PopupState.SemihVisible)
        {
            state = PopupState.Hidden;
        }
    }
    
    public void PointerEnterObject()
    {
        if (state == PopupState.Hidden)
        {
            state = PopupState.SemihVisible;
        }
    }

    public void PointerExitObject()
    {
        if(state == PopupState.SemihVisible)
        {
            state = PopupState.Hidden;
        }
    }

    public void PointerClickObject()
    {
        // Incapacitated settlers are not selected, but the camera still moves to them.
        if(settler != null && !settler.IsIncapacitated())
        {
            // Holding Left Shift adds the settler to the current selection instead of replacing
            // it.
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                settlerSelection.ClearSettlerSelection(true);
            }

            settlerSelection.AddSettlerToSelection(settler);
        }

        // If the settler is on the other camera layer, the view switches layers before centring on
        // the settler.
        if (cameraSwitch.locationStatus != settler.locationStatus)
        {
            GUIManager.instance.SwitchCameraLayer();
        }

        cameraMovement.SetCameraPositionToWorldPosition(settler.transform.position);
    }

    public void HandEquipmentClick()
    {
        settler.handItem.TargetAbility(settler.handItem);
        StaticAudioPlayer.PlayAbilityClickSound();
    }

    public void BodyEquipmentClick()
    {
        settler.bodyItem.TargetAbility(settler.bodyItem);
        StaticAudioPlayer.PlayAbilityClickSound();
    }

    void Refresh()
    {
        // Detaching here frees the popup, so PopupManager.AddSettler can reuse it once the settler
        // dies.
        if(settler == null || settler.IsDead())
        {
            DetachSettler();
            return;
        }
        if (downedImage != null)
        {
            downedImage.gameObject.SetActive(settler.IsIncapacitated());
        }
        hpBar.SetMaxCapacity(settler.maxHealth);
        hpBar.SetValue(settler.health);
        carryCapacityBar.SetMaxCapacity(settler.storage.maxCapacity);
        carryCapacityBar.SetValue(settler.storage.GetTotalWeight());
        name.text = settler.name;

        // The equipment widgets update only when both slots hold items; otherwise they keep their
        // previous contents.
        if(settler != null && settler.handItem != null && settler.bodyItem != null)
        {
            handEquipmentButton.image.sprite = settler.handItem.abilityIcon;
            handEquipmentButton.spriteState = settler.handItem.spriteState;
            handEquipmentImage.sprite = settler.handItem.icon;
            handEquipmentToolTip.textTooltip = settler.handItem.UIButtonToolTip;

            bodyEquipmentButton.image.sprite = settler.bodyItem.abilityIcon;
            bodyEquipmentButton.spriteState = settler.bodyItem.spriteState;
            bodyEquipmentImage.sprite = settler.bodyItem.icon;
            bodyEquipmentToolTip.textTooltip = settler.bodyItem.UIButtonToolTip;

            // An ability button is usable only when the settler can act, the item's ability is
            // ready, the camera shows the settler's layer, and the settler is not in a tower.
            bool handAbilityIsUseable = (!settler.IsIncapacitated()) && settler.handItem.AbilityIsReady() && (cameraSwitch.locationStatus == settler.locationStatus && !settler.IsInTower());
            bool bodyAbilityIsUseable = (!settler.IsIncapacitated()) && settler.bodyItem.AbilityIsReady() && (cameraSwitch.locationStatus == settler.locationStatus && !settler.IsInTower());

            handEquipmentButton.interactable = handAbilityIsUseable;
            bodyEquipmentButton.interactable = bodyAbilityIsUseable;

            // The countdown is shown while the item cannot use its ability, as cooldownTimer
            // rounded to a whole number (for example, 3.6 becomes 4).
            handCooldownText.gameObject.SetActive(!settler.handItem.canUseAbility);
            bodyCooldownText.gameObject.SetActive(!settler.bodyItem.canUseAbility);

            if (handCooldownText.gameObject.activeInHierarchy)
            {
                handCooldownText.text = Mathf.RoundToInt(settler.handItem.cooldownTimer).ToString();
            }
            if (bodyCooldownText.gameObject.activeInHierarchy)
            {
                bodyCooldownText.text = Mathf.RoundToInt(settler.bodyItem.cooldownTimer).ToString();
            }
        }
    }

    void HiddenUpdate()
    {
        MoveParentTowardsY(hiddenYValue);
    }

    void SemihVisibleUpdate()
    {
        MoveParentTowardsY(semihVisibleYValue);
    }

    void VisibleUpdate()
    {
        MoveParentTowardsY(visibleYValue);
    }

    void MoveParentTowardsY(float yValue)
    {
        Vector3 popupPos = popupParent.anchoredPosition;
        // With t = deltaTime * movementSpeed, each frame closes a fixed share of the remaining
        // distance. At 60 fps and speed 6 that share is 0.1, so the panel eases in without
        // overshooting. A t above 1 is clamped and snaps the panel to the target.
        popupPos.y = Mathf.Lerp(popupPos.y, yValue, Time.deltaTime * movementSpeed);
        popupParent.anchoredPosition = popupPos;
    }
}
