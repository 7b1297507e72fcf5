/*
 * Shows resource counts on seven stat items, one for each resource, by turning each integer into
 * its decimal text. The animate flag goes unchanged to the item's SetText.
 */
using UnityEngine;

public class GUI_Inventory : MonoBehaviour
{
    public GUI_StatItem stat_food;
    public GUI_StatItem stat_wood;
    public GUI_StatItem stat_stone;
    public GUI_StatItem stat_ore;
    public GUI_StatItem stat_plank;
    public GUI_StatItem stat_slab;
    public GUI_StatItem stat_ingot;
    
     /// <summary>
     /// Every setter has this form. Animate defaults to false, so a plain call updates the text
     /// without asking the item to animate.
     /// </summary>
     public void SetFood(int amount, bool animate = false)
    {
        stat_food.SetText(amount.ToString(), animate);
    }
    public void SetWood(int amount, bool animate = false)
    {
        stat_wood.SetText(amount.ToString(), animate);
    }
    public void SetStone(int amount, bool animate = false)
    {
        stat_stone.SetText(amount.ToString(), animate);
    }
    public void SetOre(int amount, bool animate = false)
    {
        stat_ore.SetText(amount.ToString(), animate);
    }
    public void SetPlank(int amount, bool animate = false)
    {
        stat_plank.SetText(amount.ToString(), animate);
    }
    public void SetSlab(int amount, bool animate = false)
    {
        stat_slab.SetText(amount.ToString(), animate);
    }
    public void SetIngot(int amount, bool animate = false)
    {
        stat_ingot.SetText(amount.ToString(), animate);
    }
}
