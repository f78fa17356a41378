/*
 * Loops musicTrack1 at full volume on this object's AudioSource and mutes it whenever
 * ManagerValues.musicMuted is set, checked every frame. Instance returns the scene's player, or
 * creates a bare object carrying this component if none exists. Quitting clears the reference, and
 * the static mute state carries across scenes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ManagerMusicSingleton : MonoBehaviour
{
	static private ManagerMusicSingleton instance = null;
	static public ManagerMusicSingleton Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("ManagerMusicSingleton").AddComponent<ManagerMusicSingleton>();
			}
			return instance;
		}
	}

	static private bool musicMutedPrev;
	static private bool startMusic;
	public AudioClip musicTrack1;

	void Awake()
	{
		// The scene's own player is the one Instance returns.
		instance = this;
	}

	void Start()
	{
		audio.loop = true;
		audio.volume = 1.0f;
		audio.clip = musicTrack1;
		audio.Play();

		if (ManagerValues.musicMuted)
		{
			audio.mute = true;
			musicMutedPrev = true;
		}
	}

	void Update()
	{
		if (ManagerValues.musicMuted && !musicMutedPrev)
		{
            audio.mute = true;
			musicMutedPrev = true;
		}

		if (!ManagerValues.musicMuted && musicMutedPrev)
		{
			audio.mute = false;
            musicMutedPrev = false;
		}
	}

    public void OnApplicationQuit()
    {
        instance = null;
    }
}
