/*
 * Copies ManagerValues.gameMuted onto the global AudioListener.pause each frame, so all audio
 * pauses or resumes within one frame of that flag changing.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class MusicControl : MonoBehaviour {
	
	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Start () {
		
	}
	
	private void Update () {
		
		// PAUSE LISTENER >
		if (ManagerValues.gameMuted) AudioListener.pause = true;
		
		// RESUME LISTENER >
		else AudioListener.pause = false;
	}
}
