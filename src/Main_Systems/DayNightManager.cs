/*
 * Runs a repeating day, evening and night clock whose phase lengths come from inspector
 * LightsPreset entries. Over each phase it blends the island and jungle suns, the ambient light
 * and the camera tonemapping toward that phase's preset. Phase changes are timed by coroutines:
 * WaitForTimeOfDayChange calls ChangeTimeOfDay, which starts the next timer and triggers music,
 * ambience, notifications, enemy despawn and a delayed ChangeSate on registered DayNightSensitive
 * objects. Night starts no timer: InitiateNight turns the cycle off until InitiateMorning restarts
 * it. Each frame, Update advances currentTime (shown on the GUI slider) and the blend factor.
 * Pause and Resume stop and rebuild the pending timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public class DayNightManager : MonoBehaviour {
   
    /// <summary>
    /// Objects told about phase changes, one second after each change. The list is created on the
    /// first registration, and destroyed entries are pruned when it is walked.
    /// </summary>
    List<DayNightSensitive> dayNightSensitiveObjects;


    /// <summary>
    /// The starting phase is set in the inspector. Start times this phase, and if it is Night,
    /// Start goes straight into night.
    /// </summary>
    public TimeOfDay currentTimeOfDay = TimeOfDay.Day;
    [HideInInspector]
    public int currentDay;

    /// <summary>
    /// The phase being blended away from. Its preset lights are the starting point of every blend.
    /// </summary>
    TimeOfDay lastTimeOfDay;

    public bool isDayNightCycleActive;

    /// <summary>
    /// Built in Start with one entry per preset. Dictionary.Add throws when two presets share a
    /// timeOfDay.
    /// </summary>
    public Dictionary<TimeOfDay, LightsPreset> lightDictionary;
    public LightsPreset[] lightsPresets;

    EnemyDespawning enemyDespawning;

    public Light islandSunObject;
    public Light jungleSunObject;
    /// <summary>
    /// Working ambient values that are blended every frame and written to RenderSettings. The
    /// fields below them are the values they move toward.
    /// </summary>
    AmbientPreset islandAmbient;
    AmbientPreset jungleAmbient;

    AmbientPreset islandAmbientTarget;
    AmbientPreset jungleAmbientTarget;

    /// <summary>
    /// Seconds for the blend factor to go from 0 to 1. tonemapSpeed multiplies that factor for
    /// tonemapping only, so values above 1 reach the target grade sooner.
    /// </summary>
    public float sunElapseTime;
    public float tonemapSpeed;
    /// <summary>
    /// The blend factor. It is reset to 0 at every phase change and grows by deltaTime /
    /// sunElapseTime. Example: with sunElapseTime 10 it reaches 0.5 after 5 seconds. The Lerp calls
    /// clamp it at 1, so the blends then hold at their targets.
    /// </summary>
    float sunElapsedTime = 0;

    Light lastIslandLight;
    Light targetIslandLight;

    Light lastJungleLight;
    Light targetJungleLight;

    /// <summary>
    /// totalDayTime is the sum of all preset durations in minutes. currentTime is seconds since the
    /// last dawn and is reset to 0 at each wrap to Day.
    /// </summary>
    float totalDayTime;
    float currentTime;

    CameraSwitch cameraSwitch;

    /// <summary>
    /// Tonemapping components on the jungle and island cameras, which get modified. The Target
    /// fields are the components on the current phase's preset lights, which are only read.
    /// </summary>
    TonemappingColorGrading jungleTonemapping;
    TonemappingColorGrading jungleTargetTonemapping;
    TonemappingColorGrading islandTonemapping;
    TonemappingColorGrading islandTargetTonemapping;

    private static DayNightManager theInstance;
    /// <summary>
    /// Found lazily with FindObjectOfType; null when the scene has none.
    /// </summary>
    public static DayNightManager instance
    {
        get{
            if(theInstance == null){
                theInstance = FindObjectOfType<DayNightManager>();
            }
            return theInstance;
        }
    }

	// Use this for initialization
    void Awake () {
        // Caches scene objects. A CameraController must exist, because its two cameras are read
        // straight away.
        cameraSwitch = FindObjectOfType<CameraSwitch>();
        CameraController cam = FindObjectOfType<CameraController>();
        jungleTonemapping = cam.jungleCamera.GetComponent<TonemappingColorGrading>();
        islandTonemapping = cam.islandCamera.GetComponent<TonemappingColorGrading>();

        enemyDespawning = FindObjectOfType<EnemyDespawning>();
	}

    void Start() {
        // Starting at -1 makes the first wrap to Day give day 0.
        currentDay = -1;

        lightDictionary = new Dictionary<TimeOfDay, LightsPreset>();
        // Two passes are needed: durationInPercent divides by totalDayTime, which is only complete
        // after the first loop. Example: Day 6, Evening 2 and Night 4 minutes give a total of 12;
        // Day gets 360 seconds and 0.5 of the cycle.
        foreach (LightsPreset lightsPreset in lightsPresets) {
            totalDayTime += lightsPreset.durationInMinutes;
            lightsPreset.durationInSeconds = lightsPreset.durationInMinutes * 60;
            lightDictionary.Add(lightsPreset.timeOfDay, lightsPreset);
        }

        foreach (LightsPreset lightsPreset in lightsPresets) {
            lightsPreset.durationInPercent = lightsPreset.durationInMinutes / totalDayTime;
        }

        StopAllCoroutines();
        // Times the starting phase for its full length.
        StartCoroutine(WaitForTimeOfDayChange(lightDictionary[currentTimeOfDay].durationInSeconds));

        /* Sun Data init */

        lastIslandLight = lightDictionary[lastTimeOfDay].islandLightPreset;
        // The first blend targets the starting phase's preset. The ambient target begins as a copy
        // of the working ambient, so ambient light holds still until the first phase change.
        targetIslandLight = lightDictionary[currentTimeOfDay].islandLightPreset;
        islandTargetTonemapping = lightDictionary[currentTimeOfDay].islandLightPreset.GetComponent<TonemappingColorGrading>();

        islandAmbient = new AmbientPreset(lightDictionary[currentTimeOfDay].islandAmbient);
        islandAmbientTarget = new AmbientPreset(this.islandAmbient);
        
        lastJungleLight = lightDictionary[lastTimeOfDay].jungleLightPreset;
        targetJungleLight = lightDictionary[currentTimeOfDay].jungleLightPreset;
        
        jungleTargetTonemapping = lightDictionary[currentTimeOfDay].jungleLightPreset.GetComponent<TonemappingColorGrading>();

        jungleAmbient = new AmbientPreset(lightDictionary[currentTimeOfDay].jungleAmbient);
        jungleAmbientTarget = new AmbientPreset(this.jungleAmbient);


        /* Switch to night */
        lastTimeOfDay = currentTimeOfDay;
        // Starting at night replaces the timer just started with the night sequence, which starts
        // no timer of its own.
        if(IsNight()) {
            StopAllCoroutines();
            InitiateNight();
        }

        // The island sun starts active.
        SwitchSun(LocationStatus.ON_ISLAND);
    }

    void Update() {
        // currentTime keeps advancing even while the cycle is paused or inactive.
        currentTime += Time.deltaTime;

        ElapseSun();
        GUIManager.instance.RefreshDayNightSlider();
    }

    /// <summary>
    /// Keeps exactly one sun active for the given location. Any other LocationStatus leaves both
    /// suns as they are.
    /// </summary>
    public void SwitchSun(LocationStatus locationStatus) {
        if(locationStatus == LocationStatus.IN_JUNGLE) {
            islandSunObject.gameObject.SetActive(false);
            jungleSunObject.gameObject.SetActive(true);
        } else if(locationStatus == LocationStatus.ON_ISLAND) {
            islandSunObject.gameObject.SetActive(true);
            jungleSunObject.gameObject.SetActive(false);
        }
    }

     /// <summary>
     /// Starts the enemy waves and, after a second, notifies the sensitive objects. Setting
     /// isDayNightCycleActive to false means no phase timer runs until InitiateMorning.
     /// </summary>
     void InitiateNight() {
        IslandEnemySpawner.instance.InitiateNightWaves();
        StartCoroutine(UpdateDayNightSensitiveObjects());
        isDayNightCycleActive = false;
    }

    /// <summary>
    /// Forces the phase to Night so that the next ChangeTimeOfDay moves past it. It turns the cycle
    /// back on and waits waitTime before that change. StopAllCoroutines also cancels a pending
    /// UpdateDayNightSensitiveObjects.
    /// </summary>
    public void InitiateMorning(float waitTime) {
        currentTimeOfDay = TimeOfDay.Night;
        isDayNightCycleActive = true;

        StopAllCoroutines();
        StartCoroutine(WaitForTimeOfDayChange(waitTime));
    }

    public bool IsNight() {
        if(currentTimeOfDay == TimeOfDay.Night) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Stops the pending phase timer. currentTime and the light blend still advance in Update.
    /// </summary>
    public void Pause() {
        isDayNightCycleActive = false;
        StopAllCoroutines();
    }
    /// <summary>
    /// phaseEnd sums the durations of every phase from Day up to and including the current one,
    /// which is the second since dawn at which the current phase ends. Example: Day 360 s and
    /// Evening 120 s, paused in Evening with currentTime 400, gives phaseEnd 480 and a wait of 80
    /// s.
    /// </summary>
    public void Resume() {
        isDayNightCycleActive = true;
        float phaseEnd = 0;
        for(TimeOfDay toD = TimeOfDay.Day; toD <= currentTimeOfDay; toD++) phaseEnd += lightDictionary[toD].durationInSeconds;
        StartCoroutine(WaitForTimeOfDayChange(phaseEnd - currentTime));
    }

    /// <summary>
    /// Skips everything if the cycle is off when called. After the wait it checks the flag again,
    /// so a Pause or night that came during the wait blocks the change.
    /// </summary>
    IEnumerator WaitForTimeOfDayChange(float waitSeconds) {
        if(isDayNightCycleActive) {
            yield return new WaitForSeconds(waitSeconds);

            if(isDayNightCycleActive == true) {
                ChangeTimeOfDay();
            } else {
                StopAllCoroutines();
            } 
        }
    }

    /// <summary>
    /// Advances to the next TimeOfDay value. Reaching Invalid wraps to Day: the rooster plays, the
    /// clock resets, a new timer starts and the day counter and its GUI go up. Evening posts a
    /// notification and starts its timer. Night calls InitiateNight and starts no timer.
    /// </summary>
    public void ChangeTimeOfDay() {
        TimeOfDay toD = currentTimeOfDay + 1; ;

        if(toD == TimeOfDay.Invalid) {
            StaticAudioPlayer.PlaySound(MiscSounds.ROOSTER, 1, 1);
            toD = TimeOfDay.Day;

            currentTime = 0;

                StopAllCoroutines();
                StartCoroutine(WaitForTimeOfDayChange(lightDictionary[toD].durationInSeconds));

            /* On Day Start */
            currentDay++;
            GUIManager.instance.SetDaysSurvived(currentDay);

        } else if(toD == TimeOfDay.Evning) {
            GUI_NotificationManager.instance.AddEveningNotification();

                StopAllCoroutines();
                StartCoroutine(WaitForTimeOfDayChange(lightDictionary[toD].durationInSeconds));

        } else if(toD == TimeOfDay.Night) {
             InitiateNight();
        }

        // lastTimeOfDay must be saved before currentTimeOfDay is overwritten, because the light
        // lookups below read both phases.
        lastTimeOfDay = currentTimeOfDay;
        
        currentTimeOfDay = toD;
        
        // Restarting the factor at 0 makes the new blend begin from the previous phase's preset.
        sunElapsedTime = 0;

        /* Sun Data */
        lastIslandLight = lightDictionary[lastTimeOfDay].islandLightPreset;
        targetIslandLight = lightDictionary[currentTimeOfDay].islandLightPreset;
        islandTargetTonemapping = lightDictionary[currentTimeOfDay].islandLightPreset.GetComponent<TonemappingColorGrading>();
        // The ambient targets are updated through CopyTo on the existing objects, which are not
        // replaced.
        islandAmbientTarget.CopyTo(lightDictionary[currentTimeOfDay].islandAmbient);

        lastJungleLight = lightDictionary[lastTimeOfDay].jungleLightPreset;
        targetJungleLight = lightDictionary[currentTimeOfDay].jungleLightPreset;
        jungleTargetTonemapping = lightDictionary[currentTimeOfDay].jungleLightPreset.GetComponent<TonemappingColorGrading>();
        jungleAmbientTarget.CopyTo(lightDictionary[currentTimeOfDay].jungleAmbient);

        // Music, ambience, sensitive objects and enemy despawn are updated only after the phase
        // fields hold their new values.
        UpdateMusic();
        UpdateAmbience();

        StartCoroutine(UpdateDayNightSensitiveObjects());
        enemyDespawning.UpdateDespawn();
    }

    /// <summary>
    /// Blends both suns' rotation, intensity and color from the last preset light to the target
    /// one. Both suns are updated whether or not they are active.
    /// </summary>
    void ElapseSun() {
        // Island Sun
        islandSunObject.transform.rotation = Quaternion.Lerp(
            lastIslandLight.transform.rotation,
            targetIslandLight.transform.rotation,
            sunElapsedTime
        );
        islandSunObject.intensity = Mathf.Lerp(
            lastIslandLight.intensity, 
            targetIslandLight.intensity,
            sunElapsedTime
        );
        islandSunObject.color = Color.Lerp(
           lastIslandLight.color,
           targetIslandLight.color, 
           sunElapsedTime
        );

        // Jungle Sun
        jungleSunObject.transform.rotation = Quaternion.Lerp(
            lastJungleLight.transform.rotation,
            targetJungleLight.transform.rotation,
            sunElapsedTime
        );
        jungleSunObject.intensity = Mathf.Lerp(
            lastJungleLight.intensity,
            targetJungleLight.intensity,
            sunElapsedTime
        );
        jungleSunObject.color = Color.Lerp(
            lastJungleLight.color,
            targetJungleLight.color,
            sunElapsedTime
        );

        LerpTonemapp(islandTonemapping, islandTargetTonemapping);
        LerpTonemapp(jungleTonemapping, jungleTargetTonemapping);

        LerpAmbient(islandAmbient, islandAmbientTarget);
        LerpAmbient(jungleAmbient, jungleAmbientTarget);

        // Both ambient blends advance, but only the one for the camera's current location is
        // written to RenderSettings.
        AmbientPreset preset = cameraSwitch.locationStatus == LocationStatus.ON_ISLAND ? islandAmbient : jungleAmbient;
        ApplyAmbientLight(preset);

        /* Time */
        sunElapsedTime += Time.deltaTime / sunElapseTime;
    }

    /// <summary>
    /// Writes the global ambient intensity and color. A null preset leaves them unchanged.
    /// </summary>
    void ApplyAmbientLight(AmbientPreset settings) {
        if(settings == null) return;

        RenderSettings.ambientIntensity = settings.ambientIntensity;
        RenderSettings.ambientLight     = settings.ambientColor;
    }

    /// <summary>
    /// Each call blends from the already-moved current value, so the values close in on the target
    /// by fraction t of the remaining gap per frame. Example: t 0.1 with a gap of 1 leaves 0.9.
    /// Once t reaches 1, they snap to the target.
    /// </summary>
    void LerpAmbient(AmbientPreset current, AmbientPreset target) {
        if(current == null || target == null) return;

        current.ambientIntensity = Mathf.Lerp(current.ambientIntensity, target.ambientIntensity, sunElapsedTime);
        current.ambientColor     = Color.Lerp(current.ambientColor,     target.ambientColor,     sunElapsedTime);
    }

    /// <summary>
    /// Blends each color-wheel, basics and channel-mixer value toward the target by sunElapsedTime
    /// * tonemapSpeed, clamped by Lerp. At the end it writes the settings back through
    /// colorGrading, so the component receives the blended values.
    /// </summary>
    void LerpTonemapp(TonemappingColorGrading currentMap, TonemappingColorGrading targetMap) {
        if(currentMap == null || targetMap == null) return;

        TonemappingColorGrading.ColorGradingSettings from = currentMap.colorGrading;

        from.colorWheels.shadows = Color.Lerp(from.colorWheels.shadows, targetMap.colorGrading.colorWheels.shadows, sunElapsedTime * tonemapSpeed);
        from.colorWheels.highlights = Color.Lerp(from.colorWheels.highlights, targetMap.colorGrading.colorWheels.highlights, sunElapsedTime * tonemapSpeed);
        from.colorWheels.midtones = Color.Lerp(from.colorWheels.midtones, targetMap.colorGrading.colorWheels.midtones, sunElapsedTime * tonemapSpeed);

        from.basics.temperatureShift = Mathf.Lerp(from.basics.temperatureShift, targetMap.colorGrading.basics.temperatureShift, sunElapsedTime * tonemapSpeed);
        from.basics.tint = Mathf.Lerp(from.basics.tint, targetMap.colorGrading.basics.tint, sunElapsedTime * tonemapSpeed);
        from.basics.hue = Mathf.Lerp(from.basics.hue, targetMap.colorGrading.basics.hue, sunElapsedTime * tonemapSpeed);
        from.basics.saturation = Mathf.Lerp(from.basics.saturation, targetMap.colorGrading.basics.saturation, sunElapsedTime * tonemapSpeed);
        from.basics.vibrance = Mathf.Lerp(from.basics.vibrance, targetMap.colorGrading.basics.vibrance, sunElapsedTime * tonemapSpeed);
        from.basics.value = Mathf.Lerp(from.basics.value, targetMap.colorGrading.basics.value, sunElapsedTime * tonemapSpeed);
        from.basics.contrast = Mathf.Lerp(from.basics.contrast, targetMap.colorGrading.basics.contrast, sunElapsedTime * tonemapSpeed);
        from.basics.gain = Mathf.Lerp(from.basics.gain, targetMap.colorGrading.basics.gain, sunElapsedTime * tonemapSpeed);
        from.basics.gamma = Mathf.Lerp(from.basics.gamma, targetMap.colorGrading.basics.gamma, sunElapsedTime * tonemapSpeed);

        from.channelMixer.channels[0] = Vector3.Lerp(from.channelMixer.channels[0], targetMap.colorGrading.channelMixer.channels[0], sunElapsedTime * tonemapSpeed);
        from.channelMixer.channels[1] = Vector3.Lerp(from.channelMixer.channels[1], targetMap.colorGrading.channelMixer.channels[1], sunElapsedTime * tonemapSpeed);
        from.channelMixer.channels[2] = Vector3.Lerp(from.channelMixer.channels[2], targetMap.colorGrading.channelMixer.channels[2], sunElapsedTime * tonemapSpeed);

        currentMap.colorGrading = from;
    }



    /*
     *      PUBLIC
     */

    public float GetCurrentTimeNormalized() {
        // currentTime is in seconds and totalDayTime in minutes, hence the factor of 60. Example:
        // a 12-minute cycle with currentTime 360 gives 0.5.
        return currentTime / (totalDayTime * 60);
    }

    /*
     *      PRIVATE
     */

    void UpdateMusic() {
        // Sets a music preset for each phase. Any other phase value leaves the music as it is.
        switch (currentTimeOfDay) {
            case TimeOfDay.Evning: {
                MusicManager.SetPresetELIAS("time_evening", true);
                break;
            }
            case TimeOfDay.Night: {
                MusicManager.SetPresetELIAS("time_night", true);
                break;
            }
            case TimeOfDay.Day: {
                MusicManager.SetPresetELIAS("silence_plain", true);
                break;
            }
        }
    }

    /// <summary>
    /// Changes the ambience only when the current one is not ISLAND. Evening keeps whatever is
    /// playing.
    /// </summary>
    void UpdateAmbience() {
        if(AmbientAudio.GetCurrent() != AmbientSounds.ISLAND) {
            if(currentTimeOfDay == TimeOfDay.Night) {
                AmbientAudio.ChangeAmbience(AmbientSounds.JUNGLE_NIGHT, 2);
            } else if(currentTimeOfDay == TimeOfDay.Day) {
                AmbientAudio.ChangeAmbience(AmbientSounds.JUNGLE_DAY, 2);
            }
        }
    }

    /* Day Night Sensitive */

    public void AddDayNightSensitiveObject(DayNightSensitive _object) {
        // The list is created on first use. The same object can be added more than once.
        if(dayNightSensitiveObjects == null) {
            dayNightSensitiveObjects = new List<DayNightSensitive>();
        }
        dayNightSensitiveObjects.Add(_object);
    }

    /// <summary>
    /// Waits one second, then calls ChangeSate on each entry. Destroyed objects compare equal to
    /// null; they are removed, and the index steps back so the element shifted into their slot is
    /// not skipped.
    /// </summary>
    IEnumerator UpdateDayNightSensitiveObjects() {
        yield return new WaitForSeconds(1);
        for(int i=0; i < dayNightSensitiveObjects.Count; i++) {
            if(dayNightSensitiveObjects[i] != null) {
               dayNightSensitiveObjects[i].ChangeSate();
            } else {
                dayNightSensitiveObjects.Remove(dayNightSensitiveObjects[i]);
                i--;
            }
        }
    }
    
}
