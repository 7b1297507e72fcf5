/*
 * Tracks the resource cost of one blacksmith shop item and, each frame until it is bought, tints
 * its button and labels by whether storage holds enough of every cost. BuyItem does not recheck
 * affordability, so callers test CanBuyItem first. After BuyItem the item stays bought: CanBuyItem
 * returns false, the cost display is hidden and the costs leave storage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(ToolTip))]
public class BlacksmithCostCheck : MonoBehaviour
{
    public List<ResourceItem> costs = new List<ResourceItem>();
    public Button button;
    public GameObject costParent;
    public Text[] textComponents;
    private bool bought = false;

    [Header("Disabled block colors")]
    public ColorBlock disabledBlock;

    [Header("Active block colors")]
    public ColorBlock activeBlock;

    void Awake()
    {
        // Caches every Text under the button so Update can recolor the labels along with it.
        textComponents = button.gameObject.GetComponentsInChildren<Text>();
    }

    void Update()
    {
        if (!bought)
        {
            if (CanBuyItem())
            {
                button.colors = activeBlock;
                foreach (var t in textComponents)
                {
                    t.color = activeBlock.normalColor;
                }
            }
            else
            {
                button.colors = disabledBlock;
                foreach (var t in textComponents)
                {
                    t.color = disabledBlock.normalColor;
                }
            }
        }
    }
    
    public bool CanBuyItem()
    {
        if (bought)
            return false;

        foreach (var item in costs)
        {
            int currentAmount = StorageManager.instance.GetTotalResourceAmount(item.type);
            // One short resource makes the item unaffordable; an empty cost list is always
            // affordable.
            if (currentAmount < item.amount)
            {
                return false;
            }
        }

        return true;
    }

    public void BuyItem()
    {
        bought = true;
        costParent.gameObject.SetActive(false);
        // Update stops recoloring once bought, so the disabled look must be baked into normalColor
        // here.
        disabledBlock.normalColor = disabledBlock.disabledColor;
        button.colors = disabledBlock;

        foreach (var item in costs)
        {
            StorageManager.instance.RemoveResource(item.type, item.amount);
        }
    }
}
