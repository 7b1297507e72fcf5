using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Specialized class for when GUI has new notifications neeeded to send to player for information.
/// </summary>
[System.Serializable]
public class NotificationConnection{
    [Tooltip("What message to display in the notifiation")]
    [TextArea(0, 10)]
    public string message = "Skriv något fint här";

    [Tooltip("In seconds")]
    public float displayTime = 5f;
}

/// <summary>
/// Single-instance manager that stacks pooled notification panels by yIndex.
/// </summary>
public class GUI_NotificationManager : MonoBehaviour {
    public static GUI_NotificationManager instance;
    public bool debugMode;
    public GUI_NotificationPanel notificationPanelPrefab;
    public int poolCount;
    public float panelHeight;

    [Header("Special cases for Robin")]
    public NotificationConnection eveningNotification;
    public NotificationConnection stealingFoodNotification;
    public NotificationConnection newBuildingNotification;

    private bool storeageAttackActive = false;

    /// <summary> How much higher up off the view should the notifications come from. </summary>
    public float startPanelOffset = -20;

    private List<GUI_NotificationPanel> pool = new List<GUI_NotificationPanel>();
    private List<GUI_NotificationPanel> activePanels = new List<GUI_NotificationPanel>();
    

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A duplicate destroys itself and returns before building a second pool.
            Destroy(gameObject);
            return;
        }

        for (int i = 0; i < poolCount; i++)
        {
            GameObject panelObject = (GameObject)Instantiate(notificationPanelPrefab.gameObject, transform.position, transform.rotation);
            panelObject.transform.SetParent(this.transform);
            panelObject.SetActive(false);
            GUI_NotificationPanel panel = panelObject.GetComponent<GUI_NotificationPanel>();
            panel.rect.localScale = notificationPanelPrefab.GetComponent<RectTransform>().localScale;
            pool.Add(panel);
        }

        storeageAttackActive = false; //Reset Storage Attack Message so it can be sent
    }
    void Update () {
        // Static panels take slots 0..n-1 in list order. Dynamic ones are counted from the list
        // end, so the newest dynamic sits just below the statics. For [S,S,D,D], the statics get 0
        // and 1, D at i=2 gets 3, and D at i=3 gets 2.
        int numOfDynamics = 0;
        for (int i = 0; i < activePanels.Count; i++)
        {
            if(activePanels[i].notificationType == NotificationType.Static)
            {
                activePanels[i].yIndex = numOfDynamics;
                numOfDynamics += 1;
            }
        }

        for (int i = 0; i < activePanels.Count; i++)
        {
            if(activePanels[i].notificationType == NotificationType.Dynamic)
            {
                activePanels[i].yIndex = (activePanels.Count-1-i)+numOfDynamics;
            }
        }
    }
    /// <param name="typeOfNotification">Type of notification to display</param>
    /// <param name="textToDisplay">What text to display</param>
    /// <param name="timeVisible">Automatically disappear after a specific time. Required for 'Dynamic'-type of notification</param>
    public GUI_NotificationPanel AddNotification(NotificationType typeOfNotification, string textToDisplay, float timeVisible = 0f)
    {
        var panel = GetFromPool();

        if (panel == null)
        {
            return null;
        }
        // Starts 100 units above the manager so the panel moves in from there.
        panel.rect.position = transform.position + Vector3.up * 100;

        panel.SetType(typeOfNotification);

        panel.SetText(textToDisplay);
        panel.SetTimeVisible(timeVisible);

        if(typeOfNotification == NotificationType.Dynamic) // Decide it's visual position in the hierarchy
        {
            activePanels.Add(panel);
        }
        else // Add a static notification right before a dynamic one
        {
            // Statics are inserted before the first dynamic, keeping every static ahead of every
            // dynamic in the list, which the yIndex formula in Update relies on.
            bool isAdded = false;
            for (int i = 0; i < activePanels.Count; i++)
            {
                if (activePanels[i].notificationType == NotificationType.Dynamic)
                {
                    isAdded = true;
                    activePanels.Insert(i, panel);
                    break;
                }
            }
            if (!isAdded) // Was unable to find a spot in the middle of the stack, add it to the top then.
            {
                activePanels.Add(panel);
            }
        }
        return panel;
    } 
    public GUI_NotificationPanel GetFromPool() // Try to Get an inactive panel first, else reuse the first one. Returns null if the pool is empty
    {
        foreach (var item in pool)
        {
            if (!item.gameObject.activeInHierarchy)
            {
                item.gameObject.SetActive(true);
                return item;
            }
        }


        // When all panels are in use, pool[0] is taken out of activePanels and handed back. The
        // pool never grows beyond poolCount.
        if (pool.Count > 0)
        {
            activePanels.Remove(pool[0]);
            pool[0].gameObject.SetActive(true);
            return pool[0];
        }

        return null;
    } 
    public void ReturnToPool(GUI_NotificationPanel panel)
    {
        // The panel is not deactivated here. Index -1 sends it to the off-screen position.
        panel.yIndex = -1;
        activePanels.Remove(panel);
    }
    /// <summary>
    /// With startPanelOffset -20 and panelHeight 60: index -1 gives 30, index 0 gives 20, and index
    /// 2 gives -100.
    /// </summary>
    public float GetTargetYFromIndex(int yIndex)
    {
        if (yIndex == -1)
        {
            return startPanelOffset+50;
        }
        else
        {
            return -startPanelOffset - (yIndex * panelHeight);
        }
    }

    //-Special cases built in to manager to be able to easily add without managing unity.
    public void AddEveningNotification()
    {
        AddNotification(NotificationType.Dynamic, eveningNotification.message, eveningNotification.displayTime);
    }
    public void AddStealingFoodNotification()
    {
        //Make it so the Storeage Attack message is shown last. One entire time only. Reset once the attack is over.
        if (!storeageAttackActive)
        {
            AddNotification(NotificationType.Dynamic, stealingFoodNotification.message, stealingFoodNotification.displayTime);
            storeageAttackActive = true;
            // Calls made before displayTime has passed are dropped.
            Invoke("ResetStoreageMessage", stealingFoodNotification.displayTime);
        }
    }
    public void AddNewBuildingNotification()
    {
        AddNotification(NotificationType.Dynamic, newBuildingNotification.message, newBuildingNotification.displayTime);
    }

    public void ResetStoreageMessage()
    {
        storeageAttackActive = false;
    }
}
