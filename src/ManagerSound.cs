/*
 * Plays the game's sound effects from flags and state in ManagerValues, and plays a clip through
 * AudioController when ManagerEvents raises the giggle event. Update treats select and attach
 * sounds as one-shot requests that it consumes and clears. The win sparkles play once after the
 * tree is finished. The last-level ambient loop and the sparkles are paused, unpaused or silenced
 * to follow the mute and pause flags.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class ManagerSound : MonoBehaviour {

    public AudioClip soundSelect;

    public AudioClip soundAttach;


    /// <summary>
    /// Null until the sparkles start; once set, Update manages its volume and pause state every
    /// frame.
    /// </summary>
    private AudioObject winSparklesAudio;
    private AudioObject lastLevelAudio;
    
    private bool winSparklesPlayed;

    private float sparkleTimer;
    private float selectTimer;

    private float sparkleWait = 0.2f;
    private float selectWait = 1.0f;
    
    /// <summary>
    /// The handler is attached while the component is enabled and detached when it is disabled or
    /// destroyed.
    /// </summary>
    void OnEnable() {
        ManagerEvents.onGiggleSound += PlayGiggleSound;
    }
    
    void OnDisable() {
        ManagerEvents.onGiggleSound -= PlayGiggleSound;
    }

    void OnDestroy() {
        ManagerEvents.onGiggleSound -= PlayGiggleSound;
    }

    void Start() {
    
        winSparklesPlayed = false;
        sparkleTimer = 0.0f;
        

        // Only the scene with this exact name starts the ambient loop; elsewhere lastLevelAudio
        // stays null and the first block of Update is skipped.
        if (Application.loadedLevelName == "GameLevel34") {
            lastLevelAudio =  AudioController.Play("LastLevelAmbient");
        }
    }

    void Update() {
        
        if (lastLevelAudio) {
            bool isLastLevelPaused = lastLevelAudio.IsPaused(true);

            if (!isLastLevelPaused && ManagerValues.soundsMuted) {
                lastLevelAudio.Pause();
            }

            if (isLastLevelPaused && !ManagerValues.soundsMuted) {
                lastLevelAudio.Unpause();
            }
        }


        // Play Select Sound or Attach Sound effects
        if (ManagerValues.playSoundSelect) {
            // Cleared before the mute check, so a request made while muted is dropped rather than
            // played later.
            ManagerValues.playSoundSelect = false;


            if (!ManagerValues.soundsMuted) {
                audio.PlayOneShot(soundSelect, 1.0f);
            }
        }

        if (ManagerValues.playSoundAttach) {
            ManagerValues.playSoundAttach = false;


            if (!ManagerValues.soundsMuted) {
                audio.PlayOneShot(soundAttach, 0.66f);
            }
        }

        // Play Sparkles if no plant died
        if (ManagerValues.treeFinished && !winSparklesPlayed) {
            // Time counts from the first frame treeFinished is true; with sparkleWait 0.2 the clip
            // starts on the first frame past 0.2 seconds, and while a plant is dead the timer
            // keeps running with nothing played.
            sparkleTimer += Time.deltaTime;

            if (!ManagerValues.aPlantDied && sparkleTimer > sparkleWait) {
                winSparklesPlayed = true;

                winSparklesAudio = AudioController.Play("WinSparkles");
                
                if (ManagerValues.soundsMuted) {
                    winSparklesAudio.volume = 0f;
                }
            }
        }

        // check to see if muted, then unmute. Check to see if unmuted, then mute.
        // also, check pause situation, and pause sounds accordingly.


        if (winSparklesAudio) {
            // Volume is forced to 0 when muted and back to 1.0 when not, so any level in between
            // is reset to full on unmute.
            if (winSparklesAudio.volume == 1.0f && ManagerValues.soundsMuted) {
                winSparklesAudio.volume = 0f;
            }

            if (winSparklesAudio.volume < 1.0f && !ManagerValues.soundsMuted) {
                winSparklesAudio.volume = 1.0f;
            }

            bool isWinSparklesPlaying = winSparklesAudio.IsPlaying();

            // A playing clip is paused while the game is paused; a clip that is not playing gets
            // Unpause on every frame the game is running.
            if (isWinSparklesPlaying) {
                if (ManagerValues.gamePaused) {
                    winSparklesAudio.Pause();
                }
            } else {
                if (!ManagerValues.gamePaused) {
                    winSparklesAudio.Unpause();
                }
            }
        }
  

    }

    private void PlayGiggleSound() {
        AudioController.Play("GigglesEcho");
    }
}
