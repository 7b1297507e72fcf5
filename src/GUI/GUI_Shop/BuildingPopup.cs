/*
 * Instantiates a popup panel from a prefab on Awake, parents it under the GUIManager's parent and
 * starts it hidden. While shown, it follows this object on screen each frame.
 */
using UnityEngine;

public class BuildingPopup : MonoBehaviour
{
    public RectTransform panelPrefab;
    RectTransform rectTransform;

    bool showing = false;

    void Awake()
    {
        if (panelPrefab != null)
        {
            GameObject tooltip = Instantiate(panelPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            rectTransform = tooltip.GetComponent<RectTransform>();
            // Without this parent the panel would sit at the scene root, outside the GUI
            // hierarchy.
            rectTransform.SetParent(FindObjectOfType<GUIManager>().transform.parent);
            rectTransform.localScale = panelPrefab.localScale;
        }

        HidePopup();
    }

    void Update()
    {
        if (rectTransform == null)
            return;

        if (showing)
        {
            // WorldToScreenPoint yields pixel coordinates that the panel position takes directly;
            // the 2-unit offset lifts the popup above this object's origin.
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 2.0f);
            rectTransform.position = pos;
        }
    }

    public void ShowPopup()
    {
        showing = true;
        if (rectTransform != null)
            rectTransform.gameObject.SetActive(true);
    }

    public void HidePopup()
    {
        showing = false;
        if (rectTransform != null)
            rectTransform.gameObject.SetActive(false);
    }
}
