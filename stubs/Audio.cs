// Stands in for the Unity engine's audio.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}
}
