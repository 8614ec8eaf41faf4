// Plain stand-in for Unity's audio components: holds what was played, makes no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public AudioClip lastOneShotClip;
		bool mPlaying;
		float mStartTime;

		// A clip that does not loop ends after its length.
		public bool isPlaying { get { return mPlaying && (loop || clip == null || Time.time - mStartTime < clip.length); } }
		public float time { get { return isPlaying ? Time.time - mStartTime : 0f; } }
		public void Play() { mPlaying = clip != null; mStartTime = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
		public void UnPause() { mPlaying = clip != null; }
		public void PlayOneShot(AudioClip c) { lastOneShotClip = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShotClip = c; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
