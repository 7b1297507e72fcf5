/*
 * Serializable settings for one time-of-day step: its length in minutes, the island and jungle
 * lights, and their ambient presets.
 */
using UnityEngine;

[System.Serializable]
public class LightsPreset {
    public TimeOfDay timeOfDay;
    public float durationInMinutes;
    public Light islandLightPreset;
    public Light jungleLightPreset;
    public AmbientPreset islandAmbient;
    public AmbientPreset jungleAmbient;
    
    /// <summary>
    /// These are public but hidden in the Inspector, so Unity still serializes them but they cannot
    /// be edited there.
    /// </summary>
    [HideInInspector]
    public float durationInSeconds;
    [HideInInspector]
    public float durationInPercent;	

    
}
