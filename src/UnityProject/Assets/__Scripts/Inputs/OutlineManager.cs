/*
 * Keeps a list of selection outlines and each frame highlights only the one under the mouse
 * cursor. Update clears every registered outline, then casts a ray from the main camera through
 * the mouse position up to 1000 units. If the hit object or one of its children has an outline,
 * UpdateOutlines turns that one on and all others off.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutlineManager : MonoBehaviour
{
    List<SelectionOutline> outlineObjects;

    private void Awake()
    {
        outlineObjects = new List<SelectionOutline>();
    }

    void Update()
    {
        // Detect Collision with mouse pos
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        float raycastDistance = 1000f;
        // Clearing before the raycast means nothing stays lit when the ray misses or hits an
        // object without an outline.
        DisableAllOutlines();
        if (Physics.Raycast(ray, out hit, raycastDistance))
        {
            SelectionOutline outlineScript = hit.transform.gameObject.GetComponentInChildren<SelectionOutline>();
            if (outlineScript != null)
            {
                UpdateOutlines(outlineScript);
            }
        }
    }

    /// <summary>
    /// Add to Manager
    /// </summary>
    public void Add(SelectionOutline outlineObject)
    {
        outlineObjects.Add(outlineObject);
    }

    /// <summary>
    /// This function loops through all outlines and enables the highlight of the given one only
    /// </summary>
    public void UpdateOutlines(SelectionOutline outlined)
    {
        for (int i = 0; i < outlineObjects.Count; i++)
        {
            SelectionOutline currentOutline = outlineObjects[i];
            // An outline that was never added is not touched, because only list members are
            // visited.
            if (currentOutline == outlined)
            {
                currentOutline.EnableHighlight(true);
            }
            else
            {
                currentOutline.EnableHighlight(false);
            }
        }
    }

    /// <summary>
    /// Disable all outliens
    /// </summary>
    public void DisableAllOutlines()
    {
        for (int i = 0; i < outlineObjects.Count; i++)
        {
            SelectionOutline currentOutline = outlineObjects[i];
            currentOutline.EnableHighlight(false);
        }
    }
}
