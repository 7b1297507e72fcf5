/*
 * Handles the hammer and mortar shop buttons. Each handler reads the button's BlacksmithCostCheck,
 * stops if the item is unaffordable, buys it, refreshes the base storage display and unlocks the
 * matching gear on every settler entity that carries it. Only the hammer path plays a failure
 * sound; only the mortar path also disables its cost check and the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BlacksmithManager : MonoBehaviour
{
    public void PurchaseHammer(Button button)
    {
        // The clicked button must carry a BlacksmithCostCheck, which supplies both the
        // affordability test and the purchase.
        BlacksmithCostCheck item = button.GetComponent<BlacksmithCostCheck>();
        if (!item.CanBuyItem())
        {
            StaticAudioPlayer.PlaySound(MiscSounds.UI_CLICKFAIL);
            return;
        }

        item.BuyItem();
        GUIManager.instance.RefreshBaseStorageStats();

        List<Entity> settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
        foreach (var entity in settlers)
        {
            // Entities of the Settler type that are not Settler instances are skipped.
            Settler settler = entity as Settler;
            if (settler != null)
            {
                Gear_Hammer gearHammer = settler.GetComponentInChildren<Gear_Hammer>();
                if (gearHammer != null)
                    gearHammer.unlocked = true;
            }
        }
    }

    public void PurchaseMortar(Button button)
    {
        BlacksmithCostCheck item = button.GetComponent<BlacksmithCostCheck>();
        if (!item.CanBuyItem())
        {
            return;
        }

        item.BuyItem();
        GUIManager.instance.RefreshBaseStorageStats();

        button.transform.GetComponent<BlacksmithCostCheck>().enabled = false;
        button.interactable = false;

        List<Entity> settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
        foreach (var entity in settlers)
        {
            Settler settler = entity as Settler;
            // Unity's bool conversion rejects both a failed cast and a destroyed settler.
            if (settler)
            {
                Gear_Mortar gearMortar = settler.GetComponentInChildren<Gear_Mortar>();
                if (gearMortar != null)
                    gearMortar.unlocked = true;
            }
        }
    }
}
