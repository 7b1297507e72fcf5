/*
 * Highlights an object by setting the _HighlightOpacity shader property to 1 or 0 on each
 * renderer's material. Awake cuts each renderer down to a single material and finds the manager by
 * tag, so an active object tagged OutlineManager must exist by then. Start then registers this
 * outline with the manager. A tutorial flag forces the highlight on, whatever the manager asks.
 */
using UnityEngine;

public class SelectionOutline : MonoBehaviour
{
    private bool keepOutline = false;
    Color outlineColor = Color.white;
    [Range(0.0f, 0.03f)]
    float outlineWidth = 0.01f;
    Renderer[] meshRenderers;
    Material mainMaterial;
    bool usedByTutorial = false;
    OutlineManager outlineManager;
    bool toggle = true;

    void Awake()
    {
        meshRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in meshRenderers)
        {
            if (rend != null)
            {
                // After the loop this holds the material of the last non-null renderer.
                mainMaterial = rend.material;
            }
        }
        DisableOutlineObsolete();
        // Find the outline manager

        outlineManager = GameObject.FindGameObjectWithTag("OutlineManager").GetComponent<OutlineManager>();
    }

    private void Start()
    {
        outlineManager.Add(this);
    }

    private void OnValidate()
    {
    }
    /// <summary>
    /// Obsolete
    /// </summary>
    public void DisableOutlineObsolete()
    {
        if (keepOutline)
            return;

        foreach (Renderer rend in meshRenderers)
        {
            if (rend != null)
            {
                Material currentMaterial = rend.material;
                rend.materials = new Material[1] { currentMaterial };
            }
        }
    }
    /// <summary>
    /// Obsolete
    /// </summary>
    public void EnableOutlineObsolete()
    {
        foreach (Renderer rend in meshRenderers)
        {
            if (rend != null)
            {
                Material[] currentMaterials = rend.materials;
                rend.materials = new Material[2] { currentMaterials[0], null };
            }
        }
    }

    public void SetUsedByTutorial(bool state)
    {
        usedByTutorial = state;
    }

    public void EnableHighlight(bool enable)
    {
        // While this flag is set, DisableAllOutlines and UpdateOutlines cannot turn this highlight
        // off.
        if (usedByTutorial)
        {
            enable = true;
        }
        int enabledInt = enable ? 1 : 0;
        foreach (Renderer rend in meshRenderers)
        {
            if (rend != null)
            {
                rend.material.SetInt("_HighlightOpacity", enabledInt);
            }
        }
    }
}
