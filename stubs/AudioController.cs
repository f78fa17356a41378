// Stands in for Audio Toolkit, the outside audio library whose AudioController and AudioObject the
// scripts call: our own code, written from those calls. There are no clips, so a sound lasts
// soundLength seconds unless its name is among loopingItems, and music loops until stopped. Like
// the engine's audio, what would be heard goes to the log, one line each: "Sound: BeesBuzzing"
// ("at 0.5" below full volume) when first heard, then "Sound paused: ...", "Sound resumed: ...",
// "Sound stopped: ..." ("Music" for music); a sound never heard logs nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The scene's audio: each sound played by name gets an AudioObject of its own; one music plays at a time.</summary>
public class AudioController : MonoBehaviour
{
	public float musicCrossFadeTime_In, musicCrossFadeTime_Out;
	/// <summary>Seconds a sound lasts before it stops.</summary>
	public float soundLength = 1f;
	/// <summary>The names of the sounds that loop until stopped.</summary>
	public string[] loopingItems = new string[0];

	/// <summary>The scene's controller, which the static calls use; with none, nothing plays and Play returns null.</summary>
	static AudioController live;
	readonly List<AudioObject> sounds = new List<AudioObject>();
	AudioObject music;

	void Awake() { live = this; }

	public static AudioObject Play(string name) { return Play(name, 1f, 0f, 0f); }

	/// <summary>Starts after delay seconds, startTime seconds into the sound.</summary>
	public static AudioObject Play(string name, float volume, float delay, float startTime)
	{
		if (!live) return null;
		float length = Array.IndexOf(live.loopingItems, name) >= 0 ? float.PositiveInfinity : live.soundLength - startTime;
		return live.Create(name, volume, delay, length, false, 0f);
	}

	/// <summary>The music fades in over musicCrossFadeTime_In as the one before fades out over musicCrossFadeTime_Out.</summary>
	public static AudioObject PlayMusic(string name)
	{
		if (!live) return null;
		if (live.music) live.music.Stop(live.musicCrossFadeTime_Out);
		live.music = live.Create(name, 1f, 0f, float.PositiveInfinity, true, live.musicCrossFadeTime_In);
		return live.music;
	}

	/// <summary>Whether a sound or music of that name is playing (not paused, not yet stopped).</summary>
	public static bool IsPlaying(string name) { return live && live.sounds.Exists(o => o && o.item == name && o.IsPlaying()); }

	public static void Stop(string name, float fadeOut)
	{
		if (!live) return;
		foreach (AudioObject o in live.sounds)
		{
			if (o && o.item == name) o.Stop(fadeOut);
		}
	}

	public static void StopMusic(float fadeOut) { if (live && live.music) live.music.Stop(fadeOut); }

	public static void PauseMusic(float fade) { if (live && live.music) live.music.Pause(fade); }

	public static void UnpauseMusic(float fade) { if (live && live.music) live.music.Unpause(fade); }

	AudioObject Create(string name, float volume, float delay, float length, bool isMusic, float fadeIn)
	{
		sounds.RemoveAll(o => !o);
		var sound = new GameObject("AudioObject " + name).AddComponent<AudioObject>();
		sound.item = name;
		sound.volume = volume;
		sound.delay = delay;
		sound.left = length;
		sound.music = isMusic;
		sound.fade = 0f;
		sound.FadeIn(fadeIn);
		sounds.Add(sound);
		return sound;
	}
}

/// <summary>
/// One sound playing, on its own GameObject: it runs its length, then is destroyed, as it is when
/// stopped. Fades change a level of its own, not volume, and a pause or stop with a fade takes
/// effect when the level reaches nothing.
/// </summary>
public class AudioObject : MonoBehaviour
{
	public float volume = 1f;
	internal string item;
	internal bool music;
	internal float delay, left, fade;
	/// <summary>Level per second: up while fading in, down while pausing or stopping.</summary>
	float fadeSpeed;
	bool paused, pausing, stopping, stopped, heard;

	void Update()
	{
		if (paused || stopped) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		fade = Mathf.Clamp01(fade + fadeSpeed * Time.deltaTime);
		if (!heard && fade > 0f) heard = AudioListener.Hear(music ? "Music" : "Sound", item, volume);
		if (fade == 0f && stopping) Stop(0f);
		else if (fade == 0f && pausing) Pause(0f);
		else if ((left -= Time.deltaTime) <= 0f)
		{
			stopped = true;
			Destroy(gameObject);
		}
	}

	public bool IsPlaying() { return !paused && !stopped && delay <= 0f; }

	/// <summary>With returnTrueIfStillFadingOut, a pause still fading out counts as paused.</summary>
	public bool IsPaused(bool returnTrueIfStillFadingOut) { return paused || (returnTrueIfStillFadingOut && pausing); }

	public void Pause() { Pause(0f); }

	public void Unpause() { Unpause(0f); }

	public void Stop() { Stop(0f); }

	/// <summary>Fades out over that many seconds, then pauses; a sound being stopped is not paused.</summary>
	internal void Pause(float fadeOut)
	{
		if (paused || stopping || stopped) return;
		pausing = fadeOut > 0f;
		if (pausing)
		{
			fadeSpeed = -1f / fadeOut;
			return;
		}
		paused = true;
		Log("paused");
	}

	/// <summary>Resumes a paused or pausing sound, fading in over that many seconds.</summary>
	internal void Unpause(float fadeIn)
	{
		if (!paused && !pausing) return;
		if (paused) Log("resumed");
		paused = pausing = false;
		FadeIn(fadeIn);
	}

	/// <summary>Fades out over that many seconds, then is destroyed; a paused sound stops at once.</summary>
	internal void Stop(float fadeOut)
	{
		if (stopped) return;
		if (fadeOut > 0f && !paused)
		{
			stopping = true;
			pausing = false;
			fadeSpeed = -1f / fadeOut;
			return;
		}
		stopped = true;
		Log("stopped");
		Destroy(gameObject);
	}

	internal void FadeIn(float seconds)
	{
		fadeSpeed = seconds > 0f ? 1f / seconds : 0f;
		if (seconds <= 0f) fade = 1f;
	}

	void Log(string what)
	{
		if (heard) Debug.Log((music ? "Music " : "Sound ") + what + ": " + item);
	}
}
