// Plain stand-in for Unity's Animation, Animator and ParticleSystem: records what was played, animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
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
		public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
		public int GetClipCount() { return mStates.Count; }

		public bool Play() { return Play(clip != null ? clip.name : lastPlayed ?? ""); }
		public bool Play(string name)
		{
			foreach (AnimationState s in mStates) s.enabled = false;
			AnimationState st = this[name];
			st.enabled = true;
			st.time = 0;
			lastPlayed = name;
			return true;
		}
		public bool CrossFade(string name) { return Play(name); }
		public bool IsPlaying(string name) { foreach (AnimationState s in mStates) if (s.name == name) return s.enabled; return false; }
		public bool isPlaying { get { foreach (AnimationState s in mStates) if (s.enabled) return true; return false; } }
		public void Stop() { foreach (AnimationState s in mStates) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; s.enabled = false; s.time = 0; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string LastTrigger;
		public string LastState;
		public bool applyRootMotion;
		Dictionary<string, object> mParams = new Dictionary<string, object>();
		T Get<T>(string n) { object v; return mParams.TryGetValue(n, out v) ? (T)v : default(T); }

		public void SetTrigger(string name) { mParams[name] = true; LastTrigger = name; }
		public void ResetTrigger(string name) { mParams.Remove(name); }
		public void SetBool(string name, bool v) { mParams[name] = v; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int v) { mParams[name] = v; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float v) { mParams[name] = v; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void Play(string stateName) { LastState = stateName; }
		public void Play(string stateName, int layer) { LastState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { LastState = stateName; }
		public void CrossFade(string stateName, float transitionDuration) { LastState = stateName; }
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		bool mPlaying = true;
		bool mPaused;
		public bool isPlaying { get { return mPlaying && !mPaused; } }
		public bool isStopped { get { return !mPlaying; } }
		public bool isPaused { get { return mPaused; } }
		public void Play() { mPlaying = true; mPaused = false; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { mPlaying = false; mPaused = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { mPaused = true; }
		public void Clear() { }
	}
}
