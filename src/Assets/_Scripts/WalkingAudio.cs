/*
 * Starts and stops the AudioSource on this object. The source is looked up in Awake, before either
 * call can run.
 */
using UnityEngine;


public class WalkingAudio : MonoBehaviour
{

    [HideInInspector]
    public AudioSource audioSource;


    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void StartAudio()
    {
        audioSource.Play();
    }

    public void StopAudio()
    {
        audioSource.Stop();
    }
}
