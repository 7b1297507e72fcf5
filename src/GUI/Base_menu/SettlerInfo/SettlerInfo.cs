/*
 * Gives a settler a randomized look. When a SettlerInfoManager exists, Awake and the B key apply a
 * random template for the settler's gender, and the GameObject is renamed after the name field.
 */
using UnityEngine;

public class SettlerInfo : MonoBehaviour
{
    public Gender gender;
    public string name;
    [HideInInspector]
    public Sprite portraitSprite;
    private SkinnedMeshRenderer meshRenderer;

    void Awake()
    {
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        if (FindObjectOfType<SettlerInfoManager>() != null)
        {
            SettlerTemplate template = SettlerInfoManager.GetRandomSettlerTemplate(gender);
            Initialize(template);
        }

        transform.name = name;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B) && FindObjectOfType<SettlerInfoManager>() != null)
        {
            SettlerTemplate template = SettlerInfoManager.GetRandomSettlerTemplate(gender);
            Initialize(template);
        }
    }

    void OnValidate()
    {
        transform.name = name;
    }

    /// <summary>
    /// Assigning and then reading meshRenderer.material works on this renderer's own material
    /// instance, so the random shirt colour affects only this settler.
    /// </summary>
    void Initialize(SettlerTemplate template)
    {
        meshRenderer.material = template.material;
        meshRenderer.sharedMesh = template.mesh;
        portraitSprite = template.portraitIcon;
        // Set shirt color
        meshRenderer.material.SetColor("_ShirtColor", new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f,1f), 1.0f));
    }
}
