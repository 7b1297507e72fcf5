/*
 * Each frame moves this element to one of two anchor positions chosen by showNotification.
 * Toggling the flag shows or hides the notification instantly, with no transition.
 */
using UnityEngine;

public class GUI_Notification : MonoBehaviour
{

    public RectTransform disabledPos;

    public RectTransform enabledPos;

    RectTransform rectTransform;
    

    public bool showNotification = false;

	void Awake ()
    {
		rectTransform = GetComponent<RectTransform>();
        if (rectTransform == null)
            Debug.LogError(this + " has no rectTransform");
	}
	

	void Update ()
    {

        if (showNotification == true)
        {
            rectTransform.position = enabledPos.position;
        }
        else
        {
            rectTransform.position = disabledPos.position;
        }
	
	}
}
