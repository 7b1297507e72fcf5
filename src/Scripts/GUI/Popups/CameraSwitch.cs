/*
 * Toggles the view between island and jungle. SwitchLayer flips locationStatus, enables only the
 * matching camera of the CameraController found in Awake, and passes the new status to
 * DayNightManager's sun. It then changes the ambience to the island sound, or to the jungle night
 * or day sound, depending on whether it is night. GetCameraLocation maps the status to CAMP or
 * JUNGLE.
 */
using UnityEngine;

public class CameraSwitch : MonoBehaviour
{
    /// <summary>
    /// Starts on the island, so the first SwitchLayer moves the view to the jungle.
    /// </summary>
    public LocationStatus locationStatus = LocationStatus.ON_ISLAND;

    CameraController cameraController;

    void Awake()
    {
        // Looked up once here; every later SwitchLayer uses this reference for both cameras.
        cameraController = FindObjectOfType<CameraController>();
    }

    public void SwitchLayer()
    {
        if (locationStatus == LocationStatus.ON_ISLAND)
        {
            locationStatus = LocationStatus.IN_JUNGLE;
        }
        else
        {
            locationStatus = LocationStatus.ON_ISLAND;
        }

        // One flag drives both cameras, so after each switch exactly one of them is enabled.
        bool onIsland = locationStatus == LocationStatus.ON_ISLAND;
        cameraController.islandCamera.enabled = onIsland;
        cameraController.jungleCamera.enabled = !onIsland;

        DayNightManager.instance.SwitchSun(locationStatus);

        if (onIsland)
        {
            AmbientAudio.ChangeAmbience(AmbientSounds.ISLAND, 2);
        }
        else if (DayNightManager.instance.IsNight())
        {
            AmbientAudio.ChangeAmbience(AmbientSounds.JUNGLE_NIGHT, 2);
        }
        else
        {
            AmbientAudio.ChangeAmbience(AmbientSounds.JUNGLE_DAY, 2);
        }
    }

    public CameraLocation GetCameraLocation()
    {
        if (locationStatus == LocationStatus.ON_ISLAND)
        {
            return CameraLocation.CAMP;
        }
        return CameraLocation.JUNGLE;
    }
}
