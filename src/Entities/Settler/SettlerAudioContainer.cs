using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

/// <summary>
/// System to apply multiple sounds to the same type (tree chopping, ore chipping, walking, etc.)
/// Get the game object, get the component that contains this script, call GetAudioSource with a certain identifier and it returns an audio source
/// This script is about the RANDOM PLAY of a few different AudioSources
/// </summary>

[System.Serializable]
public class SettlerAudioSource
{
    public SettlerSounds soundIdentifier;
    AudioSource audioSource;
    public List<AudioClip> audioClips;
    int currentIndex = 0;
    public AudioMixerGroup mixerGroup; 

    public void Initialize(AudioSource _audioSource)
    {
        audioSource = _audioSource;
        audioSource.playOnAwake = false;
        // audioClips must contain at least one clip, or this index throws.
        audioSource.clip = audioClips[0];
        audioSource.spatialBlend = 1f;
        audioSource.outputAudioMixerGroup = mixerGroup;
    }

    public AudioSource RandomSound()
    {
        // The integer Random.Range excludes its upper bound, so the index stays within 0 to Count
        // - 1.
        currentIndex = Random.Range(0, audioClips.Count);
        audioSource.clip = audioClips[currentIndex];
        return audioSource;
    }

    public AudioSource NextSound()
    {
        // The index wraps around. With 3 clips the order is 0, 1, 2, 0.
        currentIndex++;
        if (currentIndex >= audioClips.Count)
            currentIndex = 0;

        audioSource.clip = audioClips[currentIndex];
        return audioSource;
    }

    public AudioSource CurrentSound()
    {
        return audioSource;
    }
}

public class SettlerAudioContainer : MonoBehaviour
{
    public List<SettlerAudioSource> audioSources;

    private void Awake()
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            // Each entry gets its own AudioSource on this GameObject, so sounds of different types
            // can overlap.
            AudioSource newAudiosource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            audioSources[i].Initialize(newAudiosource);
            newAudiosource.transform.SetParent(transform);
        }
    }

    /// <summary>
    /// The first entry with a matching identifier wins. If no entry matches, this returns null,
    /// which callers pass on without checking.
    /// </summary>
    public AudioSource GetAudioSource(SettlerSounds identifier)
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            var audioSource = audioSources[i];
            if (audioSource.soundIdentifier == identifier)
                return audioSource.RandomSound();
        }

        return null;
    }
}
