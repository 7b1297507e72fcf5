/*
 * Plays miscellaneous sounds through static methods that rely on one scene instance. Awake gives
 * every MiscAudioSource entry its own AudioSource. Lookups take a random sound from the first
 * entry whose identifier matches and pass it to AudioManager to play. Resource UI sounds are
 * rate-limited and rise in pitch with each play until ResetResourceUISound lowers the pitch again.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class StaticAudioPlayer : MonoBehaviour {

    private static StaticAudioPlayer instance;

    public List<MiscAudioSource> audioSources;

    private float storageSoundTimer;
    private float storageSoundPitch = 1;

    void Awake()
    {
        // Only the first instance becomes the static one, but later instances still set up their
        // own sources.
        if (instance == null)
            instance = this;

        // Create our Audio Sources.
        for(int i = 0; i < audioSources.Count; i++)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSources[i].Initialize(audioSource);
            audioSource.transform.SetParent(transform);
        }
    }

    void Update()
    {
        storageSoundTimer += Time.deltaTime;
    }

    public AudioSource GetAudioSource(MiscSounds identifier)
    {
        for(int i = 0; i < audioSources.Count; i++)
        {
            MiscAudioSource source = audioSources[i];
            if(source.soundIdentifier == identifier)
            {
                return source.RandomSound();
            }
        }
        // Returns null when no entry matches the identifier.
        return null;
    }

    public static void PlaySound(MiscSounds identifier, Vector3 pos, float minPitch = 1, float maxPitch = 1)
    {
        AudioSource audioSource = instance.GetAudioSource(identifier);
        AudioManager.PlaySourceAtPoint(audioSource, pos, minPitch, maxPitch);
    }

    public static void PlaySound(MiscSounds identifier, float minPitch = 1, float maxPitch = 1)
    {
        AudioSource audioSource = instance.GetAudioSource(identifier);
        AudioManager.PlayAudioSource(audioSource, minPitch, maxPitch, true);
    }

    public static void PlayClickSound()
    {
        AudioSource audioSource = instance.GetAudioSource(MiscSounds.UI_CLICK);
        AudioManager.PlayAudioSource(audioSource, 1, 1, true);
    }

    public static void PlayAbilityClickSound()
    {
        AudioSource audioSource = instance.GetAudioSource(MiscSounds.UI_CLICK_ABILITY);
        AudioManager.PlayAudioSource(audioSource, 1, 1, true);
    }

    public static void PlayResourceUISound(float delay)
    {
        // Invoke finds the private overload by name and runs it after the delay in seconds.
        instance.Invoke("PlayResourceUISound", delay);
    }
    private void PlayResourceUISound()
    {
        // Skips the play if less than 0.06 seconds have passed since the last one, so a burst of
        // calls sounds at most once per 0.06 s.
        if (instance.storageSoundTimer < 0.06f)
            return;

        instance.storageSoundTimer = 0;
        AudioSource audioSource = instance.GetAudioSource(MiscSounds.RESOURCE_UI);
        AudioManager.PlayAudioSource(audioSource, 1, 1, true);


        // Each play raises the pitch by this factor. From the reset value of 0.8, the first play
        // comes out at about 0.832.
        instance.storageSoundPitch *= 1.0394601f;
        audioSource.pitch = instance.storageSoundPitch;
    }

    public static void ResetResourceUISound()
    {
        instance.storageSoundPitch = 0.8f;
    }
}
