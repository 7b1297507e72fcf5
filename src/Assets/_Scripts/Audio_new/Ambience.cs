/*
 * Wraps one looping AudioSource as an ambient layer and fades its volume between silent and full.
 * SetActive picks the target and restarts the fade from the current volume. UpdateLayer must be
 * called each frame to move the fade forward.
 */
using UnityEngine;

public class Ambience
{
    public AudioSource audioSource;

    private float volume;
    public AmbientSounds identifier;

	private float currentFadeTime;
    private float fadeTime = 0.2f;
    private float fadeStartVolume;
	private bool fading;

    public void Initialize(AmbientAudio ambientAudio, AudioSource _audioSource, AmbientSounds _identifier)
    {
        identifier = _identifier;
        audioSource = _audioSource;

        audioSource.volume = 0;
        volume = 0;

        SetActive(false, 0);
        audioSource.loop = true;
    }

    public void UpdateLayer(float deltaTime)
    {
        // Fade to the target volume if enabled.
        if (fading == false)
            return;

        // A zero duration jumps straight to the target, which also avoids dividing by zero below.
        if(fadeTime == 0)
        {
            fading = false;
            audioSource.volume = volume;
            return;
        }

        currentFadeTime += deltaTime;
        if(currentFadeTime > fadeTime)
        {
            fading = false;
            currentFadeTime = fadeTime;
        }
        // Example: with fadeTime 0.2 and 0.1 elapsed, the volume sits halfway between the start
        // and the target.
        audioSource.volume = Mathf.Lerp(fadeStartVolume, volume, currentFadeTime / fadeTime);
    }

    public void SetActive(bool active, float fadeDuration = 0)
    {
        fadeTime = fadeDuration;
        fading = true;
        currentFadeTime = 0;
        fadeStartVolume = audioSource.volume;
        volume = active ? 1 : 0;
    }

}
