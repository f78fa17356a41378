/*
 * Makes a touched object act as a xylophone key that plays one of eight notes and shows the sun
 * icon again. While enabled it listens to EasyTouch touch starts. A touch that picks this object,
 * with no branch selected and the game not paused, plays the note unless sounds are muted and
 * sends ShowIcon to sunIcon. A timer ticked every frame limits these responses to one per 0.2
 * seconds, and Start clamps the note into 1-8.
 */
using UnityEngine;

public class IconReappear : MonoBehaviour {
	
	// =============================================================================================
	//  PUBLIC VARS:
	// =============================================================================================
	
	// -------------------------------------------------
	// SUN OBJECT
	// -------------------------------------------------
	public GameObject sunIcon;
	
	// -------------------------------------------------
	// NOTE 1-8
	// -------------------------------------------------
	public int xylophoneNote;
	
	// =============================================================================================
	//  PRIVATE VARS:
	// =============================================================================================
	
	// -------------------------------------------------
	// TIMER
	// -------------------------------------------------
	private float touchTimer;
	
	// -------------------------------------------------
	// WAIT TIME
	// -------------------------------------------------
	private float touchWait = 0.2f;

	// =============================================================================================
	//  EVENTS:
	// =============================================================================================
	private void OnEnable () {
		// The handler is removed in both OnDisable and OnDestroy, so a disabled or destroyed key
		// gets no touches; removing a handler that is not subscribed does nothing.
		EasyTouch.On_TouchStart += On_TouchStart;
	}

	private void OnDisable () {
		UnsubscribeEvent();
	}

	private void OnDestroy () {
		UnsubscribeEvent();
	}
	
	private void UnsubscribeEvent () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Start () {
		
		// BEGIN - NO DELAY >
		touchTimer = touchWait;
		
		// LOWER - 1-8 >
		if (xylophoneNote < 1) xylophoneNote = 1;
		
		// HIGHER 1-8 >
		else if (xylophoneNote > 8) xylophoneNote = 8;
	}
	
	/// <summary>
	/// Start sets this to touchWait, so after one frame of ticking the first touch already passes
	/// the strict greater-than check.
	/// </summary>
	private void Update () {
		
		// TICK >
		touchTimer += Time.deltaTime;
	}
	
	/// <summary>
	/// Each accepted touch resets touchTimer to 0, so a second tap 0.1 s later is ignored and one
	/// at 0.25 s is accepted.
	/// </summary>
	private void On_TouchStart (Gesture gesture) {
	
		// TOUCH - HIT OBJECT >
		if (!ManagerValues.branchSelected && touchTimer > touchWait && !ManagerValues.gamePaused && gesture.pickObject == this.gameObject) {
			
			// FAST HOLDING DOWN DELAY >
			touchTimer = 0f;
			
			// SOUNDS >
			if (!ManagerValues.soundsMuted) {
				// Once Start's clamp has run, one of these eight branches matches the note.
				if (xylophoneNote == 1) AudioController.Play("Note01");
				else if (xylophoneNote == 2) AudioController.Play("Note02");
				else if (xylophoneNote == 3) AudioController.Play("Note03");
				else if (xylophoneNote == 4) AudioController.Play("Note04");
				else if (xylophoneNote == 5) AudioController.Play("Note05");
				else if (xylophoneNote == 6) AudioController.Play("Note06");
				else if (xylophoneNote == 7) AudioController.Play("Note07");
				else if (xylophoneNote == 8) AudioController.Play("Note08");
			}
			
			// ACTIVATE SUN AGAIN >
			sunIcon.SendMessage("ShowIcon");
		}
	}
}
