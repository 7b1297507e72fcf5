/*
 * Fills a settler detail panel on demand: name, health and hunger as slider fractions, and
 * per-resource totals read from the settler's storage. A null settler leaves the panel unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_SettlerInterface : MonoBehaviour
{
    public Text name;
    public Image portrait;
    public Slider hp;
    public Slider hunger;

    public GUI_StatItem totalStone;
    public GUI_StatItem totalMetal;
    public GUI_StatItem totalFood;
    public GUI_StatItem totalWood;

    public void Refresh(Settler settler)
    {
        if (settler == null)
        {
            return;
        }

        name.text = settler.transform.name;

        // Health as a 0–1 fraction; for example, 30 of 120 gives 0.25.
        hp.value = ((float)settler.health) / ((float)settler.maxHealth);

        // hungerLevel is divided by 100, so a level of 75 fills the slider to 0.75.
        hunger.value = settler.hungerSystem.hungerLevel / 100f;

        // Each stat item is optional, and the metal item shows the Ore total.
        if (totalStone != null)
        {
            totalStone.SetText(settler.storage.GetTotalResourceAmount(ResourceType.Stone).ToString(), true);
        }
        if (totalWood != null)
        {
            totalWood.SetText(settler.storage.GetTotalResourceAmount(ResourceType.Wood).ToString(), true);
        }
        if (totalMetal != null)
        {
            totalMetal.SetText(settler.storage.GetTotalResourceAmount(ResourceType.Ore).ToString(), true);
        }
        if (totalFood != null)
        {
            totalFood.SetText(settler.storage.GetTotalResourceAmount(ResourceType.Food).ToString(), true);
        }
    }
}
