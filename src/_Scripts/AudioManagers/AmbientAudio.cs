/*
 * Builds three ambient layers in Awake from the assigned sources. The static ChangeAmbience
 * switches between them, fading the chosen layer in and every other layer out. All layers start
 * playing together and keep looping, and only their volumes change, advanced each frame in Update.
 * Start silences everything and then selects the island layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbientAudio : MonoBehaviour
{
    private static AmbientAudio instance;

    public AudioSource jungle_daySource;
    public AudioSource jungle_nightSource;
    public AudioSource islandSource;

    public List<Ambience> ambiences;

    public AmbientSounds current;

    void Awake()
    {
        if (instance == null)
            instance = this;

        // Create ambiences.
		ambiences = new List<Ambience>();
        Ambience jungleDay = new Ambience();
        jungleDay.Initialize(this, jungle_daySource, AmbientSounds.JUNGLE_DAY);
        ambiences.Add(jungleDay);
        Ambience jungleNight = new Ambience();
        jungleNight.Initialize(this, jungle_nightSource, AmbientSounds.JUNGLE_NIGHT);
        ambiences.Add(jungleNight);
        Ambience island = new Ambience();
        island.Initialize(this, islandSource, AmbientSounds.ISLAND);
        ambiences.Add(island);

    }

    void Start()
    {
        for(int i = 0; i < ambiences.Count; i++)
        {
            ambiences[i].audioSource.Play();
            ChangeAmbience(AmbientSounds.NONE, 0);
        }

        ChangeAmbience(AmbientSounds.ISLAND, 0);
    }

    void Update()
    {

        for (int i = 0; i < ambiences.Count; i++)
        {
            ambiences[i].UpdateLayer(Time.deltaTime);
        }

    }

    

    // When the player has changed location.
    public static void ChangeAmbience(AmbientSounds newSound, float fadeDuration)
    {
        // Passing NONE matches none of the three layers, so every layer fades out.
        instance.current = newSound;
        for (int i = 0; i < instance.ambiences.Count; i++)
        {
            Ambience ambience = instance.ambiences[i];
            if (ambience.identifier == newSound)
            {
                // Fade it in.
                ambience.SetActive(true, fadeDuration);
            }
            else
            {
                // Fade it out.
                ambience.SetActive(false, fadeDuration);
            }
        }
    }

    public static AmbientSounds GetCurrent()
    {
        // Relies on the instance set in Awake.
        return instance.current;
    }
}
