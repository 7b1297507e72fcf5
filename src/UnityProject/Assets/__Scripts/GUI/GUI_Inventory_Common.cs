/*
 * Adds a slider, used as a capacity bar, to the inventory display.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_Inventory_Common : GUI_Inventory
{
    public GUI_SliderScript capacityBar;
}
