/*
 * Shows or hides a highlight circle object, which starts hidden, and every frame holds its world
 * rotation fixed at 180 degrees about the Y axis.
 */
using UnityEngine;

public class SelectionCircle : MonoBehaviour 
{
    [Tooltip ("A quad with a circle attached as child to the object")]
    public GameObject highlightCircle;

    void Start()
    {
        SetState(false);
    }

    void Update()
    {
        if (highlightCircle != null)
        {
            highlightCircle.transform.rotation = Quaternion.Euler(Vector3.up * 180f);
        }
    }

    public void SetState(bool active)
    {
        if (highlightCircle != null)
        {
            highlightCircle.SetActive(active);
        }
    }
}
