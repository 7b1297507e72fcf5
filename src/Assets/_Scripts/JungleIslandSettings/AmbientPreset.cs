/*
 * Holds an ambient light color and an intensity that the Inspector limits to 0–8.
 */
using UnityEngine;

[System.Serializable]
public class AmbientPreset
{
    public Color ambientColor;
    [Range(0, 8)]
    public float ambientIntensity;
    public AmbientPreset() { }
    public AmbientPreset(AmbientPreset copy)
    {
        // Copies the given preset's values into this one.
        CopyTo(copy);
    }
    public void CopyTo(AmbientPreset copy)
    {
        ambientColor = copy.ambientColor;
        ambientIntensity = copy.ambientIntensity;
    }

}
