/*
 * Plays level sounds and music through the managers and reads what happened from log lines such as
 * "Sound: Attach at 0.66" or "Music paused: Theme". xUnit builds a new instance for each test, so
 * the constructor resets the engine and subscribes to the log. Dispose unsubscribes and clears the
 * static mute flags, the listener pause and the stored preferences, which one test could otherwise
 * leave for the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Sounds and music as the scripts play them, read from the log.</summary>
public class SoundTests : IDisposable
{
	readonly List<string> log = new List<string>();

	public SoundTests()
	{
		Engine.Reset();
		Application.logMessageReceived += Logged;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= Logged;
		ManagerValues.soundsMuted = ManagerValues.musicMuted = ManagerValues.gameMuted = false;
		AudioListener.pause = false;
		PlayerPrefs.DeleteAll();
	}

	void Logged(string condition, string stackTrace, LogType type) { log.Add(condition); }

	/// <summary>A level's managers: values (with the leaves it takes to win), sound and the AudioController.</summary>
	static AudioController Level(int leavesToWin)
	{
		var managers = new GameObject("Managers");
		managers.AddComponent<ManagerValues>().leavesRequiredToWin = leavesToWin;
		var sound = managers.AddComponent<ManagerSound>();
		sound.soundSelect = new AudioClip("Select");
		sound.soundAttach = new AudioClip("Attach");
		return managers.AddComponent<AudioController>();
	}

	[Fact]
	public void PlacingAPiecePlaysTheAttachSoundAndWinningTheSparkles()
	{
		Level(10);
		Engine.Frame();

		ManagerValues.TreatPlaced();
		Engine.Frame();
		// The attach sound plays at volume 0.66.
		Assert.Contains("Sound: Attach at 0.66", log);

		ManagerValues.leafCount = 10;
		Engine.Run(0.15f);
		Assert.True(ManagerValues.treeFinished);
		// The tree is finished by 0.15 s, but the sparkles sound only between 0.15 and 0.25 s
		// after the win.
		Assert.DoesNotContain("Sound: WinSparkles", log);
		Engine.Run(0.1f);
		Assert.Contains("Sound: WinSparkles", log);
	}

	[Fact]
	public void SoundsMutedDropsTheAttachSoundAndSilencesTheSparkles()
	{
		Level(10);
		ManagerValues.soundsMuted = true;
		Engine.Frame();

		ManagerValues.TreatPlaced();
		Engine.Frame();
		// Unmuting on the next frame does not replay the sound: a sound muted when it is due is
		// dropped, not held.
		ManagerValues.soundsMuted = false;
		Engine.Frame();
		Assert.DoesNotContain("Sound: Attach at 0.66", log);

		ManagerValues.soundsMuted = true;
		ManagerValues.leafCount = 10;
		Engine.Run(0.3f);
		// Under mute the sparkles' audio object still exists, but at volume 0.
		Assert.Equal(0f, GameObject.Find("AudioObject WinSparkles").GetComponent<AudioObject>().volume);
		Assert.DoesNotContain("Sound: WinSparkles", log);
	}

	[Fact]
	public void MusicPlaysPausesWhileMutedAndStopsWhenAPlantDies()
	{
		AudioController controller = Level(100);
		// With one-second crossfades, the pause is expected within 0.6 s and the stop after a dead
		// plant within 1.6 s.
		controller.musicCrossFadeTime_In = controller.musicCrossFadeTime_Out = 1f;
		var music = new GameObject("Music").AddComponent<ManagerMusic>();
		music.music = "Theme";
		music.audioControllerLocal = controller;
		Engine.Run(0.1f);
		Assert.Contains("Music: Theme", log);

		ManagerValues.musicMuted = true;
		Engine.Run(0.6f);
		Assert.Contains("Music paused: Theme", log);
		Assert.False(AudioController.IsPlaying("Theme"));

		ManagerValues.musicMuted = false;
		Engine.Frame();
		Assert.Contains("Music resumed: Theme", log);
		Assert.True(AudioController.IsPlaying("Theme"));

		ManagerValues.DeadPlant(0f, 0f);
		Engine.Run(1.6f);
		Assert.Contains("Music stopped: Theme", log);
		Assert.False(AudioController.IsPlaying("Theme"));
	}

	[Fact]
	public void MusicPlaysWhenNoLocalControllerIsAssigned()
	{
		Level(100);
		// With no audioControllerLocal assigned, the music still has to start.
		new GameObject("Music").AddComponent<ManagerMusic>().music = "Theme";
		Engine.Run(0.1f);
		Assert.Contains("Music: Theme", log);
	}

	[Fact]
	public void MusicControlPausesTheListenerOnlyWhileTheGameIsMuted()
	{
		// The listener's pause follows gameMuted on each frame.
		new GameObject("MusicControl").AddComponent<MusicControl>();
		Engine.Frame();
		Assert.False(AudioListener.pause);

		ManagerValues.gameMuted = true;
		Engine.Frame();
		Assert.True(AudioListener.pause);

		ManagerValues.gameMuted = false;
		Engine.Frame();
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void PlayHappyStartsTheHappyMusicOnce()
	{
		new GameObject("AudioController").AddComponent<AudioController>();
		new GameObject("Buttons").AddComponent<AudioToolkitButton>();
		for (int click = 0; click < 2; click++)
		{
			// Two full clicks land at the same point, yet the happy music must be logged only
			// once.
			Input.HostPointer(110, 565, true);
			Engine.Frame();
			Input.HostPointer(110, 565, false);
			Engine.Run(0.1f);
		}

		Assert.Single(log, "Music: Happy");
		Assert.True(AudioController.IsPlaying("Happy"));
	}

	[Fact]
	public void TheLastLevelsLoopGigglesAndTheSceneMusicPlayers()
	{
		// Loads a last-level scene name, in which the looping ambient item, the menu music on the
		// MusicPlayer source and the singleton's looping track are all expected.
		Engine.Reset(1024, 600, "GameLevel34");
		Level(100).loopingItems = new[] { "LastLevelAmbient" };
		var player = new GameObject("MusicPlayer").AddComponent<AudioSource>();
		new GameObject("MenuMusic").AddComponent<ManagerMusicController>().musicTrack = new AudioClip("Menu");
		var singleton = new GameObject("Music").AddComponent<ManagerMusicSingleton>();
		singleton.musicTrack1 = new AudioClip("Track1");
		Engine.Run(0.1f);
		Assert.Contains("Sound: LastLevelAmbient", log);
		Assert.Contains("Sound: Menu", log);
		Assert.True(player.isPlaying);
		Assert.Contains("Sound: Track1", log);
		Assert.True(singleton.audio.loop);
		Assert.Same(singleton, ManagerMusicSingleton.Instance);

		// Muting both toggles pauses the looping item and mutes the singleton's source; unmuting
		// reverses both.
		ManagerValues.soundsMuted = ManagerValues.musicMuted = true;
		Engine.Frame();
		Assert.Contains("Sound paused: LastLevelAmbient", log);
		Assert.True(singleton.audio.mute);
		ManagerValues.soundsMuted = ManagerValues.musicMuted = false;
		Engine.Frame();
		Assert.Contains("Sound resumed: LastLevelAmbient", log);
		Assert.False(singleton.audio.mute);

		ManagerEvents.GiggleSound();
		Engine.Frame();
		Assert.Contains("Sound: GigglesEcho", log);
	}
}
