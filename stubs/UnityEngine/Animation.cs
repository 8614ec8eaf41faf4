// Plain stand-in for Unity's Animation, Animator and ParticleSystem: records what was played, animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public string lastPlayed;
		List<AnimationState> mStates = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in mStates) if (s.name == name) return s;
				var ns = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
				mStates.Add(ns);
				return ns;
			}
		}

		public bool Play() { return Play(clip != null ? clip.name : lastPlayed ?? ""); }
		/// <summary>
		/// Always returns true and makes a state for any name here, unlike Unity, where Play gives
		/// false when no clip of that name exists.
		/// </summary>
		public bool Play(string name)
		{
			foreach (AnimationState s in mStates) s.enabled = false;
			AnimationState st = this[name];
			st.enabled = true;
			st.time = 0;
			lastPlayed = name;
			return true;
		}
		/// <summary>
		/// Stays true from Play until Stop because time never advances here, whereas in Unity a
		/// clip that does not loop stops playing at its end.
		/// </summary>
		public bool isPlaying { get { foreach (AnimationState s in mStates) if (s.enabled) return true; return false; } }
		public void Stop() { foreach (AnimationState s in mStates) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; s.enabled = false; s.time = 0; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string LastTrigger;
		public string LastState;
		Dictionary<string, object> mParams = new Dictionary<string, object>();
		T Get<T>(string n) { object v; return mParams.TryGetValue(n, out v) ? (T)v : default(T); }

		public void SetTrigger(string name) { mParams[name] = true; LastTrigger = name; }
		public void SetBool(string name, bool v) { mParams[name] = v; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float v) { mParams[name] = v; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void Play(string stateName) { LastState = stateName; }
		public void Play(string stateName, int layer) { LastState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { LastState = stateName; }
	}

	public class ParticleSystem : Component
	{
		bool mPlaying = true;
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = true; }
		public void Stop() { mPlaying = false; }
	}
}
