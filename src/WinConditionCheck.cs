/*
 * Drives the win button. Each frame until bought, Update asks CanBuyItem, which relies on
 * GUI_BuildingManager.CheckWinCondition, then swaps the tooltip text, button ColorBlock and child
 * text colours between the active and disabled sets. BuyItem marks the game bought, hides the cost
 * display, greys the button and opens the Win panel with its add-on. Awake must fill
 * textComponents, buildManager and toolTip first, since Update uses them without null checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinConditionCheck : MonoBehaviour
{
    //ui stuff
    public Button button;
    public GameObject costParent;
    [TextArea(0, 10)]
    public string cantWinYetText =
        "Use this to travle to nother landmasses.\n" +
        " Requires you to have buildt all buildings in the game.\n" +
        " Buildings left to build:\n";
    [TextArea(0, 10)]
    public string canWinText =
        "You have completed the GGC Demo.\n" +
        " Note that using this will end the game!\n\n";
    public Text[] textComponents;

    //current state
    bool bought;

    //colors to change the button to
    [Header("Disabled block colors")]
    public ColorBlock disabledBlock;
    [Header("Active block colors")]
    public ColorBlock activeBlock;

    public ToolTip toolTip;

    GUI_BuildingManager buildManager;



    void Awake()
    {

        // Replaces any inspector value with every Text under the button, so these labels follow
        // the button's colours.
        textComponents = button.gameObject.GetComponentsInChildren<Text>();
        buildManager = FindObjectOfType<GUI_BuildingManager>();
        if(buildManager == null)
        {
            Debug.LogError("There is no build manager");
        }
        // Also overwrites the inspector field, taking the first ToolTip found in children.
        toolTip = GetComponentInChildren<ToolTip>();
        if(toolTip == null)
        {
            Debug.LogError("No tooltip");
        }
    }

    void Update()
    {
        // After purchase the refresh stops, so the greyed look set by BuyItem is not overwritten.
        if(!bought)
        {
            if (CanBuyItem())
            {
                toolTip.textTooltip = canWinText;
                button.colors = activeBlock;
                foreach (Text text in textComponents)
                {
                    text.color = activeBlock.normalColor;
                }
            }else
            {

                // Appends the manager's list of buildings still needed after the fixed intro text.
                toolTip.textTooltip = cantWinYetText + buildManager.BuildingsLeftToBuild();
                button.colors = disabledBlock;
                foreach (Text text in textComponents)
                {
                    text.color = disabledBlock.normalColor;
                }
            }
        }
    }

    /// <summary>
    /// Returns true if conditions are correct for winning
    /// </summary>
    public bool CanBuyItem()
    {
        // Reached only by outside callers, because Update skips this call once bought; it reopens
        // the Win panel and still reports false.
        if (bought)
        {
            GUIManager.instance.panelManager.SwitchPanel(PanelType.Win);
            return false;
        }
        if (!buildManager.CheckWinCondition())
        {
            return false;
        }
        return true;
    }


    public void BuyItem(bool cheatBuy = false)
    {
        // With cheatBuy true the win check is skipped and the purchase always goes ahead.
        if (cheatBuy ||buildManager.CheckWinCondition())
        {
            bought = true;

            costParent.gameObject.SetActive(false);
            // Copies the disabled tint into the normal colour, so the button looks disabled even
            // while it can still be clicked.
            disabledBlock.normalColor = disabledBlock.disabledColor;
            button.colors = disabledBlock;
            GUIManager.instance.panelManager.SwitchPanel(PanelType.Win);
            GUIManager.instance.winScreenAddon.SetActive(true);
        }
    }
}
