/*
 * Starts, stops and mutes a named track through AudioController for each scene. Start plays the
 * track unless it is already playing, or stops music when the name is empty. On arrival from level
 * select, it briefly sets crossfades to 0 in and 0.75 out, restores them, and clears the flag.
 * Update follows ManagerValues.musicMuted with half-second pause and unpause fades, and stops the
 * track with a 1.5 second fade once a plant dies.
 */
using UnityEngine;

public class ManagerMusic : MonoBehaviour
{
    public string music;
    public AudioController audioControllerLocal;

    /// <summary>
    /// Static, so the last applied mute state carries across scene loads.
    /// </summary>
    static private bool musicMutedPrev;
    private bool alreadyStopped = false;

    void Start()
    {
        // Without a local controller the music still plays, and stops with no fade.
        float playingTime01 = audioControllerLocal ? audioControllerLocal.musicCrossFadeTime_In : 0f;
        float stoppingTime01 = audioControllerLocal ? audioControllerLocal.musicCrossFadeTime_Out : 0f;

        if (audioControllerLocal && ManagerValues.comingFromLevels)
        {
            audioControllerLocal.musicCrossFadeTime_In = 0.0f;
            audioControllerLocal.musicCrossFadeTime_Out = 0.75f;
            
            if (music != string.Empty && music != null)
            {
                if (!AudioController.IsPlaying(music))
                    AudioController.PlayMusic(music);
            }
            else
            {
                // Uses the fade-out time captured before the override, not 0.75.
                AudioController.StopMusic(stoppingTime01);
            }

            audioControllerLocal.musicCrossFadeTime_In = playingTime01;
            audioControllerLocal.musicCrossFadeTime_Out = stoppingTime01;

            ManagerValues.comingFromLevels = false;
        }
        else
        {
            if (music != string.Empty && music != null)
            {
                if (!AudioController.IsPlaying(music))
                    AudioController.PlayMusic(music);
            }
            else
            {
                AudioController.StopMusic(stoppingTime01);
            }
        }

        // Mute music on startup if already muted
        if (ManagerValues.musicMuted && music != string.Empty && music != null)
        {
            // Pauses at once, with no fade, so a muted player never hears the start.
            AudioController.PauseMusic(0f);
            musicMutedPrev = true;
        }

        alreadyStopped = false;
    }

    void Update()
    {
        // Mute music
        if (music != string.Empty && music != null)
        {
            if (ManagerValues.musicMuted && !musicMutedPrev)
            {
                AudioController.PauseMusic(0.5f);
                musicMutedPrev = true;
            }

            if (!ManagerValues.musicMuted && musicMutedPrev)
            {
                AudioController.UnpauseMusic(0.5f);
                musicMutedPrev = false;
            }

            // Stop music on plant death
            if (!alreadyStopped && ManagerValues.aPlantDied && AudioController.IsPlaying(music))
            {
                // alreadyStopped limits this stop to once per scene instance.
                AudioController.Stop(music, 1.5f);
                alreadyStopped = true;
            }
        }
    }
}
