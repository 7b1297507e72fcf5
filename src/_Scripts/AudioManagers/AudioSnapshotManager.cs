/*
 * Switches the ambience, diegetic and music mixer snapshots between standard and starving, each
 * over half a second. It plays this object's starving ambience loop only while starving.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSnapshotManager : MonoBehaviour
{
    public AudioMixerSnapshot ambience_standard;
    public AudioMixerSnapshot ambience_starving;
    public AudioMixerSnapshot diegetic_standard;
    public AudioMixerSnapshot diegetic_starving;
    public AudioMixerSnapshot music_standard;
    public AudioMixerSnapshot music_starving;

    private AudioSource starvingAmbience;

    void Awake()
    {
        starvingAmbience = GetComponent<AudioSource>();
        
    }

    public void SetStarving(bool starving)
    {
        if (starving)
        {
            ambience_starving.TransitionTo(0.5f);
            diegetic_starving.TransitionTo(0.5f);
            music_starving.TransitionTo(0.5f);
            // The isPlaying checks keep repeated calls from restarting or re-stopping the clip.
            if (starvingAmbience.isPlaying == false)
                starvingAmbience.Play();
        }
        else
        {
            ambience_standard.TransitionTo(0.5f);
            diegetic_standard.TransitionTo(0.5f);
            music_standard.TransitionTo(0.5f);
            if (starvingAmbience.isPlaying == true)
                starvingAmbience.Stop();
        }
    }
}
