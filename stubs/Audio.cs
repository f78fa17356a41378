// Stands in for the Unity engine's audio. There is no sound device: what would be heard goes to the
// log, one line per play ("Sound: Pop", or "Sound: Attach at 0.66" below full volume), and nothing
// is logged for what is not heard (the listener paused, the source muted, no clip).
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A sound asset; the host makes one with its name.</summary>
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip;
			if (clip && !mute) AudioListener.Hear("Sound", clip.name, volume);
		}

		/// <summary>Plays the clip once over whatever this source plays, at the source's volume times volumeScale.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip && !mute) AudioListener.Hear("Sound", clip.name, volume * volumeScale);
		}
	}

	public static class AudioListener
	{
		/// <summary>While set, nothing is heard.</summary>
		public static bool pause { get; set; }

		/// <summary>What is heard goes to the log in one line, e.g. "Sound: Pop at 0.5"; false when nothing is heard.</summary>
		internal static bool Hear(string kind, string name, float volume)
		{
			if (pause || volume <= 0f) return false;
			Debug.Log(kind + ": " + name + (volume == 1f ? "" : " at " + volume.ToString("0.##", CultureInfo.InvariantCulture)));
			return true;
		}
	}
}
