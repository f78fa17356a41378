/*
 * Finds the scene object named MusicPlayer in Awake and starts musicTrack on its AudioSource.
 */
using UnityEngine;

public class ManagerMusicController : MonoBehaviour
{
    public AudioClip musicTrack = null;

    void Awake()
    {
        GameObject go = GameObject.Find("MusicPlayer");

        AudioSource GoAudioSource = go.audio;
        GoAudioSource.clip = musicTrack;
        GoAudioSource.Play();
    }
}
