/*
 * Registers with DayNightManager in Start; each ChangeSate call then shows every listed object at
 * night and hides them by day.
 */
using UnityEngine;

public class DayNightSensitive : MonoBehaviour {

    public GameObject[] objects;

    void Start() {
        DayNightManager.instance.AddDayNightSensitiveObject(this);
    }

    public void ChangeSate() {
        bool isNight = DayNightManager.instance.IsNight();
        foreach(GameObject nightObject in objects) {
            nightObject.SetActive(isNight);
        }
    }
}
