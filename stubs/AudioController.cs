// Stands in for Audio Toolkit (bare, for now).
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public float musicCrossFadeTime_In, musicCrossFadeTime_Out;
	public static AudioObject Play(string name) { return null; }
	public static AudioObject Play(string name, float volume, float delay, float startTime) { return null; }
	public static AudioObject PlayMusic(string name) { return null; }
	public static bool IsPlaying(string name) { return false; }
	public static void Stop(string name, float fadeOut) { }
	public static void StopMusic(float fadeOut) { }
	public static void PauseMusic(float fade) { }
	public static void UnpauseMusic(float fade) { }
}

public class AudioObject : MonoBehaviour
{
	public float volume = 1f;
	public bool IsPlaying() { return false; }
	public bool IsPaused(bool returnTrueIfStillFadingOut) { return false; }
	public void Pause() { }
	public void Unpause() { }
	public void Stop() { }
}
