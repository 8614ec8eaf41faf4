// Plain stand-in for Unity's audio components: holds what was played, makes no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public AudioClip lastOneShotClip;
		bool mPlaying;
		float mStartTime;

		// A clip that does not loop ends after its length.
		public bool isPlaying { get { return mPlaying && (loop || clip == null || Time.time - mStartTime < clip.length); } }
		public void Play() { mPlaying = clip != null; mStartTime = Time.time; }
		public void Stop() { mPlaying = false; }
		public void PlayOneShot(AudioClip c) { lastOneShotClip = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShotClip = c; }
	}
}
