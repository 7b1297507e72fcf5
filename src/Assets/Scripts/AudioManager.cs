/*
 * Static helpers for one-shot sounds. PlayAudioSource replays an existing source at a random
 * pitch. The two PlayAt methods create a temporary object with its own AudioSource at a world
 * position and destroy it once the clip has finished.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static void PlayAudioSource(AudioSource source, float minPitch = 1, float maxPitch = 1, bool overrideIsPlaying = true) {
		if (source == null) {
			return;
		}
		float randomPitch = Random.Range(minPitch, maxPitch);
		source.pitch = randomPitch;
		// With overrideIsPlaying false, a source that is already playing carries on instead of
		// restarting.
		if (overrideIsPlaying) {
			source.Play();
		} else {
			if (!source.isPlaying) {
				source.Play();
			}
		}
	}

	public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position) {
		GameObject gameObject = new GameObject("OneShotAudio");
		gameObject.transform.position = position;
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		Destroy(gameObject, clip.length);
		return source;

	}

	public static void PlaySourceAtPoint(AudioSource originalSource, Vector3 position, float minPitch = 1, float maxPitch = 1) {
		GameObject gameObject = new GameObject("OneShotAudio");
		gameObject.transform.position = position;
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.outputAudioMixerGroup = originalSource.outputAudioMixerGroup;
		float randomPitch = Random.Range(minPitch, maxPitch);
		source.pitch = randomPitch;
		source.volume = originalSource.volume;
		source.spatialBlend = originalSource.spatialBlend;
		source.clip = originalSource.clip;
		source.Play();
		// The lifetime is divided by pitch because a faster source ends sooner: a 3 s clip at
		// pitch 1.5 finishes after 2 s.
		Destroy(gameObject, originalSource.clip.length / randomPitch);
	}


}
