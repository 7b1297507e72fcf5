/*
 * Moves one pooled notification panel toward the vertical position that the notification manager
 * gives for its index. Dynamic panels count up to a time set by SetTimeVisible and then return
 * themselves to the manager's pool. A panel with index -1 glides to that index's target and
 * deactivates once it is within 5 units of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_NotificationPanel : MonoBehaviour
{
    [HideInInspector]
    public NotificationType notificationType;

    public int yIndex;
    [HideInInspector]
    public RectTransform rect;

    private Text textComponent;

    private float timeVisible;
    private float timer;

    void Awake()
    {
        rect = transform.GetComponent<RectTransform>();
        textComponent = transform.GetComponentInChildren<Text>();
    }
    private void Update()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Index -1 marks a leaving panel, so its timer stops. Only dynamic panels expire by time.
        if(yIndex != -1 && notificationType == NotificationType.Dynamic)
        {
            timer += Time.deltaTime;
            if (timer >= timeVisible)
            {
                GUI_NotificationManager.instance.ReturnToPool(this);
                return;
            }
        }

        float targetYPos = GUI_NotificationManager.instance.GetTargetYFromIndex(yIndex);
        float startYPos = rect.anchoredPosition.y;

        // Closes 3 × deltaTime of the gap each frame, e.g. about 5% of the remaining distance at
        // 60 fps, and nothing moves while deltaTime is zero.
        float newYPos = Mathf.Lerp(startYPos, targetYPos, Time.deltaTime * 3);
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, newYPos);

        if (yIndex == -1)
        {
            float distanceFromTargetY = Mathf.Abs(rect.anchoredPosition.y - targetYPos);
            if (distanceFromTargetY <= 5f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    ///Public functions
    public void SetTimeVisible(float time)
    {
        // Resetting the timer here lets a panel taken back from the pool start a fresh countdown.
        timer = 0;
        timeVisible = time;
    }
    public void SetType(NotificationType type)// Show the correct notification type
    {
        notificationType = type;
    }
    public void SetText(string text) // Set the correct message to display story for Player
    {
        textComponent.text = text;
    }
}
