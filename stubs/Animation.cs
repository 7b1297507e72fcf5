// Stand-in for Unity's Animator and Animation: parameters, and clips the host gives in place of the animator controller.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ClipMode { Once, LoopWhileBool, LoopUntilTrigger }

	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	// A clip is entered when its trigger is set (consumed on entry) or its bool is true,
	// in either case only if intParam (when given) equals intValue.
	public class AnimationClip : Object
	{
		public float length;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public string trigger;
		public string boolParam;
		public string intParam;
		public int intValue;
		public ClipMode mode;
		public string untilTrigger;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public class Animator : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly HashSet<string> triggers = new HashSet<string>();
		AnimationClip current;
		float clipTime;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public bool GetBool(string name) { return Bool(name); }
		public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }
		public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current } };
		}

		bool Bool(string name) { bool v; return name != null && bools.TryGetValue(name, out v) && v; }
		bool IntHolds(AnimationClip c)
		{
			int v;
			if (string.IsNullOrEmpty(c.intParam)) return true;
			ints.TryGetValue(c.intParam, out v);
			return v == c.intValue;
		}

		void OnDisable() { current = null; }

		internal override void EngineUpdate()
		{
			// Leave the playing clip when its loop condition ends.
			if (current != null && current.mode == ClipMode.LoopWhileBool && !Bool(current.boolParam)) current = null;
			if (current != null && current.mode == ClipMode.LoopUntilTrigger && triggers.Remove(current.untilTrigger)) current = null;

			// A trigger enters its clip at any time; a bool enters its clip only when no clip plays
			// (so a bool does not cut a clip short, nor re-enter the clip it keeps looping).
			foreach (AnimationClip c in clips)
			{
				if (c == null || !IntHolds(c)) continue;
				if (!string.IsNullOrEmpty(c.trigger))
				{
					if (!triggers.Contains(c.trigger)) continue;
					triggers.Remove(c.trigger);
				}
				else if (current != null || !Bool(c.boolParam)) continue;
				current = c;
				clipTime = 0f;
				break;
			}
			if (current == null) return;

			AnimationClip clip = current;
			float from = clipTime;
			clipTime += Time.deltaTime;
			while (true)
			{
				bool end = clipTime >= clip.length;
				float to = end ? clip.length : clipTime;
				foreach (AnimationEvent e in clip.events.ToArray())
					if (e.time >= from && (e.time < to || end && e.time <= to))
					{
						gameObject.SendMessage(e.functionName);
						if (destroyed || current != clip) return;
					}
				if (!end) return;
				if (clip.mode == ClipMode.Once || clip.length <= 0f) { current = null; return; }
				clipTime -= clip.length;
				from = 0f;
			}
		}
	}

	public class Animation : Behaviour { }
}
