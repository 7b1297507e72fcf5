/*
 * Shows the stored food as a row of pooled icons and runs the starvation countdown. Each frame
 * Update reads the total food from StorageManager, grows or shrinks activeFoods from the pool to
 * match, lays the icons out from leftSide and makes the rightmost icons glow for the amount
 * HungerManager will eat next. When no food is left it shows the starvation bar, damages settlers
 * on a repeating invoke and drains the slider, and at zero a faster, heavier damage invoke starts.
 * Eat plays the animation on each glowing icon in turn, then removes one unit of food from storage
 * per icon and returns the icon to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GUI_DisplayFood : MonoBehaviour
{
    public GUI_Food poolPrefab;
    /// <summary>
    /// Number of icons created up front in Awake; GetFromPool creates more past this count when
    /// every icon is active.
    /// </summary>
    public int poolCount;

    private HungerManager hungerManager;

    /// <summary>
    /// Every icon ever created, active or not; an inactive entry is free to reuse.
    /// </summary>
    private List<GUI_Food> pool = new List<GUI_Food>();
    /// <summary>
    /// Icons currently shown, in left-to-right order; Update keeps its count equal to the stored
    /// food.
    /// </summary>
    private List<GUI_Food> activeFoods = new List<GUI_Food>();

    private GUI_PopupManager popupManager;

    private bool showGlow = true;

    [Header("Bar settings")]
    public RectTransform leftSide;
    public float spacing;
    public GameObject starveParent;
    public Slider starvationSlider;
    public GameObject skullFire;

    [Tooltip("How much time before full starvation")]
    public float starveTime;

    private AudioSnapshotManager audioSnapshotManager;

    void Awake()
    {
        audioSnapshotManager = FindObjectOfType<AudioSnapshotManager>();
        starveParent.gameObject.SetActive(false);
        skullFire.gameObject.SetActive(false);
        // Resources.FindObjectsOfTypeAll also returns objects that are inactive, so a popup
        // manager that is switched off is still found.
        popupManager = Resources.FindObjectsOfTypeAll<GUI_PopupManager>()[0];
        hungerManager = FindObjectOfType<HungerManager>();

        for (int i = 0; i < poolCount; i++)
        {
            AddToPool().gameObject.SetActive(false);
        }
    }
    void Update()
    {
        int foodAmount = StorageManager.instance.GetTotalResourceAmount(ResourceType.Food);

        audioSnapshotManager.SetStarving(foodAmount <= 0);

        while (activeFoods.Count < foodAmount) //Counts directly towards total food inside of current storages
        {
            activeFoods.Add(GetFromPool());
        }

        while (activeFoods.Count > foodAmount)
        {
            // Trims from the right end so the remaining icons keep their positions.
            ReturnToPool(activeFoods.Last());
            activeFoods.Remove(activeFoods.Last());
        }

        int amountToEat = hungerManager.AmountToEatAtInterval();
        for (int i = 0; i < activeFoods.Count; i++)
        {
            // The last icon gets an extra gap of two spacings. With spacing 30 and three icons,
            // the x offsets are 0, 30 and 120.
            float padding = i == activeFoods.Count-1 ? spacing*2 : 0;
            activeFoods[i].rect.anchoredPosition = leftSide.GetComponent<RectTransform>().anchoredPosition + new Vector2((spacing * i), 0) + new Vector2(padding,0);
            
            // The last amountToEat icons glow. With 5 icons and amountToEat 2 the test is i > 2,
            // so indices 3 and 4 glow. If amountToEat is larger than the count, every icon glows.
            if (showGlow && i > activeFoods.Count - amountToEat - 1)
            {
                activeFoods[i].SetGlow(true);
            }
            else
            {
                activeFoods[i].SetGlow(false);
            }
        }

        // Entering starvation starts DamageSmall at once and then every 5 seconds, and leaving it
        // cancels that invoke. The activeInHierarchy check stops the invoke from being scheduled
        // again on every frame.
        if (!starveParent.activeInHierarchy)
        {
            if (activeFoods.Count <= 0)
            {
                starveParent.SetActive(true);
                InvokeRepeating("DamageSmall", 0, 5f);
            }
        }
        else if (activeFoods.Count > 0)
        {
            starveParent.SetActive(false);
            CancelInvoke("DamageSmall");
        }

        if (starveParent.activeInHierarchy)
        {
            starvationSlider.value -= Time.deltaTime / starveTime;
            if (starvationSlider.value <= 0)
            {
                // The skull's active state guards this, so the 0.15 second Damage invoke is
                // scheduled only once each time the slider reaches zero.
                if (!skullFire.activeInHierarchy)
                {
                    InvokeRepeating("Damage", 0, 0.15f);
                    skullFire.SetActive(true);
                }
            }
            else if (skullFire.activeInHierarchy)
            {
                CancelInvoke("Damage");
                skullFire.SetActive(false);
            }
        }
        else
        {
            CancelInvoke(); // Stop smallDamage and Damage invokes
            // Refills 1.25 times faster than it drains. With starveTime 10, a full drain takes 10
            // seconds and a full refill takes 8.
            starvationSlider.value += Time.deltaTime / (starveTime / 1.25f);
        }
    }
    public void Eat()
    {
        if (activeFoods.Count > 0)
        {
            int settlersCompleting = 1;
            int settlerIndex = 0;
            // Walks from the right end, so the rightmost glowing icon is eaten after 2 seconds,
            // the next after 4, and so on.
            for (int i = activeFoods.Count-1; i >= 0; i--)
            {
                if (activeFoods[i].glowing)
                {
                    StartCoroutine(ForceFeedSettler(2f * settlersCompleting++, settlerIndex++, activeFoods[i]));
                }
            }
        }
    }
    void Damage()
    {
        hungerManager.DamageSettlers(10);
    }
    void DamageSmall()
    {
        hungerManager.DamageSettlers(3);
    }

    void ShowGlow()
    {
        showGlow = true;
    }
    IEnumerator ForceFeedSettler(float delay, int settlerIndex, GUI_Food food)
    {
        yield return new WaitForSeconds(delay);
        food.animator.SetTrigger("Eat");
        // Hides the icon 1.4 seconds after the Eat trigger, which gives the animation that long to
        // play.
        StartCoroutine(ReturnFoodToPoolAfterTime(food, 1.4f));
        StaticAudioPlayer.PlaySound(MiscSounds.EAT_FOOD, 0.8f, 1.2f);
    }
    IEnumerator ReturnFoodToPoolAfterTime(GUI_Food food, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Storage is reduced in the same step that removes the icon from activeFoods. The next
        // Update therefore finds the counts still matching and trims nothing.
        StorageManager.instance.RemoveResource(ResourceType.Food, 1);
        GUIManager.instance.RefreshBaseStorageStats();
        ReturnToPool(food);
        activeFoods.Remove(food);
    }
    GUI_Food GetFromPool()
    {
        GUI_Food food = null;

        foreach (var item in pool)
        {
            if (!item.gameObject.activeInHierarchy)
            {
                food = item;
                break;
            }
        }

        if (food == null)
        {
            // When no inactive icon is left, the pool grows by one instead of returning null.
            food = AddToPool();
        }

        if (food != null)
        {
            food.gameObject.SetActive(true);
        }

        return food;
    }
    GUI_Food AddToPool()
    {
        GameObject foodObject = (GameObject)Instantiate(poolPrefab.gameObject, transform.position, poolPrefab.transform.rotation);
        foodObject.transform.SetParent(this.transform);
        GUI_Food food = foodObject.GetComponent<GUI_Food>();
        // SetParent keeps the world scale by default, so the prefab's local scale is applied again
        // after reparenting.
        food.rect.localScale = poolPrefab.rect.localScale;
        pool.Add(food);
        return food;
    }
    void ReturnToPool(GUI_Food food)
    {
        // Deactivating is the only thing that marks an icon free, and GetFromPool finds it by its
        // inactive state. Callers must remove it from activeFoods themselves.
        food.gameObject.SetActive(false);
    }
}
