// Stand-in for Unity's audio: AudioSource (plays for its clip's length), AudioClip, and the mixer's groups and snapshots.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float spatialBlend;
		public AudioMixerGroup outputAudioMixerGroup;

		bool playing;
		float position;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
			position = 0f;
		}
		public void Stop() { playing = false; }

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { playing = false; }

		internal override void EngineUpdate()
		{
			if (!playing) return;
			if (clip == null) { playing = false; return; }
			position += Time.unscaledDeltaTime * Math.Abs(pitch);
			if (position < clip.length) return;
			if (loop && clip.length > 0f) position %= clip.length;
			else playing = false;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		public AudioMixerSnapshot active;
	}

	public class AudioMixerGroup : Object { }

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer;

		/// <summary>
		/// The timeToReach argument is ignored: the mixer's active snapshot switches at once, where
		/// Unity blends toward it over that many seconds.
		/// </summary>
		public void TransitionTo(float timeToReach)
		{
			if (audioMixer != null) audioMixer.active = this;
		}
	}
}
