/*
 * Drives food consumption and the starvation screen effect. Start caches the food display and
 * every ScreenOverlay, then schedules TryToEat every eatInterval seconds, the first call coming
 * after one interval. Update reads the stored food total each frame. TryToEat uses that cached
 * total, so eating is skipped while food is zero or less. The overlays are switched on only while
 * food is zero or less, pulsing between the two intensity bounds.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;

public class HungerManager : MonoBehaviour
{
    public float eatInterval;
    public int eatAmountPerSettler;
    public int starveDamage;
    public Interval overlayIntensity;
    public float overlaySpeed;

    GUI_DisplayFood displayfood;
    ScreenOverlay[] screenOverlays;
    int totalFood;
    float targetIntensity;

    // Use this for initialization
    void Start()
    {
        displayfood = FindObjectOfType<GUI_DisplayFood>();
        screenOverlays = FindObjectsOfType<ScreenOverlay>();
        // InvokeRepeating finds the method by its string name, so renaming TryToEat silently stops
        // eating.
        InvokeRepeating("TryToEat", eatInterval, eatInterval);
    }

    // Update is called once per frame
    void Update()
    {
        totalFood = StorageManager.instance.GetTotalResourceAmount(ResourceType.Food);

        // NOTE: Update screen overlays
        foreach (ScreenOverlay overlay in screenOverlays)
        {
            if (overlay)
            {
                overlay.enabled = (totalFood <= 0);
                
                if (overlay.enabled)
                {
                    float diff = Mathf.Abs(overlay.intensity - targetIntensity);
                    // Within 0.1 of the target, the target flips to the other bound; e.g. with min
                    // 0 and max 1, reaching 0.95 while heading for 1 turns it back toward 0.
                    if (diff <= 0.1f)
                    {
                        targetIntensity = (targetIntensity == overlayIntensity.min ? overlayIntensity.max : overlayIntensity.min);
                    }

                    // MoveTowards changes intensity by at most deltaTime times overlaySpeed per
                    // frame and never overshoots the target.
                    overlay.intensity = Mathf.MoveTowards(overlay.intensity, targetIntensity, Time.deltaTime * overlaySpeed);
                }


            }
        }
    }

    public int AmountToEatAtInterval()
    {
        var settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
        int amount = 0;
        foreach (Settler s in settlers)
        {
            if(!s.IsIncapacitated()) amount++;
        }
        // Only settlers that are not incapacitated count; e.g. 3 able settlers at 2 each give 6.
        return amount * eatAmountPerSettler;
    }

    void TryToEat()
    {
        if (totalFood > 0)
        {
            Eat();
        }
    }

    void Eat()
    {
        displayfood.Eat();
    }

    public void DamageSettlers(int damage)
    {
        List<Entity> settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
        foreach(Entity e in settlers)
        {
            // Every settler takes the damage, incapacitated or not.
            e.Damage(damage, true);
        }
    }
}
