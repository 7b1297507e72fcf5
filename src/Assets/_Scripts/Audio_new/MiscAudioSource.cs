/*
 * Holds the clips, mixer group and spatial setting for one sound type, and drives a single
 * AudioSource through those clips. Initialize must run first with the source to use. RandomSound,
 * NextSound and CurrentSound then only set the source's clip and return the source, leaving
 * playback to the caller. NextSound steps on from whichever clip was selected last.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

/// <summary>
/// Sound types.
/// </summary>
public enum MiscSounds
{
    ARROW_LOWBOW_VERYSHORT,
    ARROW_LOWBOW_SHORT,
    ARROW_LOWBOW_MEDIUM,
    ARROW_HIGHBOW_MEDIUM,
    ARROW_LOWBOW_LONG,
    ARROW_HIGHBOW_LONG,

    CONSTRUCTION_START,
    CONSTRUCTION_LOOP,
    CONSTRUCTION_FINISHED,
    CONSTRUCTION_FAILED,

    CRAFTING_START,
    CRAFTING_LOOP,
    CRAFTING_FINISHED,
    CRAFTING_FAILED,

    HARVESTING_START,
    HARVESTING_LOOP,
    HARVESTING_FINISHED,
    HARVESTING_FAILED,

    HUNTING_START,
    HUNTING_LOOP_SWORD,
    HUNTING_LOOP_HOE,
    HUNTING_LOOP_HAMMER,
    HUNTING_LOOP_BOW,
    HUNTING_FINISHED,

    ALERTED_BOSSBEETLE,

    BEETLE_HIT,
    BEETLE_DEATH,

    BEETLE_SWARM_GATHER,
    BEETLE_SWARM_TARGET,
    BEETLE_SWARM_DEATH,

    ANCHORHIT,

    FOG_CLEAR,
    FIREWAVE,
    FIRESOUND,

    GATHERING_START,
    GATHERING_LOOP,
    GATHERING_FINISHED,
    GATHERING_FAILED,

    HUNTER_ABILITY_HOLD_BOW_END,
    HUNTER_ABILITY_HOLD_BOW_LOOP,
    HUNTER_ABILITY_RELEASE_BOW,
    HUNTER_ABILITY_RIFLE_OPEN_CLOSE,
    HUNTER_ABILITY_RIFLE_RELOAD_1,
    HUNTER_ABILITY_RIFLE_RELOAD_2,
    HUNTER_ABILITY_RIFLE_SHOT,
    HUNTER_CHEST_OPEN,
    HUNTER_COMMAND_ROAR,
    HUNTER_ARM_GRAB_1,
    HUNTER_ARM_GRAB_2,
    HUNTER_ARM_PULL_1,
    HUNTER_ARM_PULL_2,
    HUNTER_ARM_START,

    RESOURCE_UI,

    BEETLE_TOWER_HIT,
    BEETLE_TOWER_DESTROY,

    UI_CLICK,
    UI_CLICK_ABILITY,
    UI_CLICKFAIL,

    EAT_FOOD,
    ELEVATOR_LEVER,
    BEAR_SPAWN,
    ROOSTER,
    BUILDINGS_UNLOCKED,
    DEATHS_SCREEN,

    // AMBIENT

    JUNGLE_DAY,
    JUNGLE_NIGHT,
    ISLANDS
}

[System.Serializable]
public class MiscAudioSource
{
    public MiscSounds soundIdentifier;
    public List<AudioClip> audioClips;
    public AudioMixerGroup audioMixerGroup;
    /// <summary>
    /// Copied onto the source in Initialize; in Unity 0 is fully 2D and 1 fully 3D, so the default
    /// makes the sound positional.
    /// </summary>
    [Range(0, 1)]
    public float spatialBlend = 1;

    private AudioSource audioSource;
    /// <summary>
    /// Index in audioClips of the clip last put on the source; it starts at 0, matching the clip
    /// Initialize assigns.
    /// </summary>
    private int currentIndex;
    
    public void Initialize(AudioSource _audioSource)
    {
        audioSource = _audioSource;
        audioSource.playOnAwake = false;
        // audioClips needs at least one clip, or this indexing throws.
        audioSource.clip = audioClips[0];
        audioSource.spatialBlend = spatialBlend;
        audioSource.outputAudioMixerGroup = audioMixerGroup;
        audioSource.volume = 1;
    }

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so with three clips the index is
    /// 0, 1 or 2.
    /// </summary>
    public AudioSource RandomSound()
    {
        // First, we pick a random sound.
        int index = UnityEngine.Random.Range(0, audioClips.Count);
        // Then remember it as the current index for when NextSound is called.
        currentIndex = index;

        audioSource.clip = audioClips[currentIndex];
        return audioSource;
    }

    public AudioSource NextSound()
    {
        currentIndex++;
        // With three clips, index 2 becomes 3, which is reset to 0, so the sequence loops back to
        // the first clip.
        if (currentIndex >= audioClips.Count)
        {
            currentIndex = 0;
        }
        audioSource.clip = audioClips[currentIndex];
        return audioSource;
    }

    /// <summary>
    /// The clip is left unchanged, so this is whichever clip Initialize, RandomSound or NextSound
    /// set last.
    /// </summary>
    public AudioSource CurrentSound()
    {
        return audioSource;
    }
}
