/*
 * Gives an enemy one AudioSource per configured sound category and hands those sources out with a
 * clip already chosen. Awake adds one component for each entry and passes it to Initialize, which
 * must run before RandomSound or NextSound because both write to that stored source.
 * GetAudioSource finds a category by identifier and picks a random clip from it. The flying
 * helpers use that lookup to start a looping sound or stop it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class EnemyAudioSource
{
	public EnemySounds soundIdentifier;
	AudioSource audioSource;
	public List<AudioClip> audioClips;
	int currentIndex;
	public AudioMixerGroup mixerGroup;

	public void Initialize(AudioSource _audioSource)
	{
		audioSource = _audioSource;
		audioSource.playOnAwake = false;
		// Initialize needs at least one clip in audioClips, because clip 0 becomes the starting
		// clip. A spatialBlend of 1 makes the sound fully 3D.
		audioSource.clip = audioClips[0];
		audioSource.spatialBlend = 1.0f;
		audioSource.outputAudioMixerGroup = mixerGroup;
	}

	public AudioSource RandomSound()
	{
		int randomSound = UnityEngine.Random.Range(0, audioClips.Count);
		currentIndex = randomSound;
		audioSource.clip = audioClips[currentIndex];
		return audioSource;
	}
	public AudioSource NextSound()
	{
		// NextSound cycles through the list: with three clips, index 2 advances to 3 and then
		// wraps back to 0.
		currentIndex++;
		if (currentIndex >= audioClips.Count)
		{
			currentIndex = 0;
		}
		audioSource.clip = audioClips[currentIndex];
		return audioSource;
	}
	public AudioSource CurrentSound()
	{
		return audioSource;
	}

}

public class EnemyAudioContainer : MonoBehaviour
{
	public List<EnemyAudioSource> audioSources;

	void Awake()
	{
		for (int i = 0; i < audioSources.Count; ++i)
		{
			AudioSource audioSource = gameObject.AddComponent<AudioSource>();
			audioSources[i].Initialize(audioSource);
			audioSource.transform.SetParent(transform);
		}
	}

	public AudioSource GetAudioSource(EnemySounds identifier)
	{
		for (int i = 0; i < audioSources.Count; ++i)
		{
			EnemyAudioSource source = audioSources[i];
			// Only the first entry with a matching identifier is used, and each lookup replaces
			// its clip with a random one.
			if (source.soundIdentifier == identifier)
			{
				return source.RandomSound();
			}
		}
		return null;
	}

	public void StartFlyingSound()
	{
		AudioSource source = GetAudioSource(EnemySounds.FLYING);
		if (source != null)
		{
			source.loop = true;
			source.Play();
		}
	}

	public void StopFlyingSound()
	{
		AudioSource source = GetAudioSource(EnemySounds.FLYING);
		if (source != null)
		{
			source.Stop();
		}
	}
}
