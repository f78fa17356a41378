/*
 * Waits for the tree-finished event, then lobs a key toward an icon spot at the top of the screen
 * while two glow sprites spin and later shrink and fade away. Once the lob's straight-path tween
 * ends, SetDraggable hooks the EasyTouch gestures, so the player can tap the key to enlarge it or
 * drag it around. On drag release, ReturnHome tweens the key back to its icon position and scale,
 * then re-enables dragging. keyDraggable gates every gesture handler, and
 * ManagerValues.branchSelected and hideWand are raised while the key is held.
 */
using UnityEngine;
using System.Collections;

public class LastLevelKey : MonoBehaviour {
	public Transform target;
	public GameObject visualsStraightPath;
	public GameObject visuals;
	public GameObject key;
	public GameObject glowHolder;
	public GameObject glowBack;
	public GameObject glowFront;

	private Vector3 visualsStartScale;
	private Vector3 keyIconScale;
	private Vector3 keyDragScale;
	private Vector3 glowHolderStartScale;
	
	private bool rotateGlow = false;
	private Vector3 glowHolderFadeScale;
	private float glowFadeTimer;
	private bool glowFading = false;
	
	private Vector3 iconPosition;
	private Vector3 visualDragScale;
	private Vector2 deltaPosition;
	private Vector2 releasePosition;
	
	private bool currentlyTouched;
	private bool currentlyDragged;
	private bool currentlySelected;
	private bool scaledUp;
	private bool keyDraggable = false;
	private bool treeFinished = false;

	public float lobWait = 1.0f;
	public float iconScaleFactor = 0.625f;
	private float lobHeight = 60.0f;
	private float lobTime = 0.9f;
	private float rotationBack = 10.0f;
	private float rotationFront = -20.0f;
	private float glowBackAlphaMax = 0.1875f;
	private float glowFrontAlphaMax = 0.25f;
	private float glowFadeWait = 2.0f;
	private float glowFadeOutTime = 2.75f;


	void Start () {
		// Puts the target half a screen width in, less the icon inset, at the icon height, keeping
		// its z. iconPosition caches this as the key's home and as the z plane for touch-to-world
		// conversion.
		target.transform.position = new Vector3(Screen.width * 0.5f - ManagerBranches.iconXinsetScaled,
		                                        ManagerBranches.iconYScaled,
		                                        target.transform.position.z);
		iconPosition = target.transform.position;
		// The arc height is scaled once here, so a scale factor of 2 gives a 120-unit lob.
		lobHeight *= ManagerValues.scaleFactor;

		visualsStartScale = new Vector3(0.25f, 0.25f, 0.25f);
		keyDragScale = key.transform.localScale;
		// With a drag scale of 1, the icon scale is 0.625. The key rests at icon size and grows to
		// drag size while held.
		keyIconScale = keyDragScale * iconScaleFactor;
		key.transform.localScale = keyIconScale;

		glowHolderStartScale = new Vector3(0.2f, 0.2f, 0.2f);
		glowHolderFadeScale = new Vector3(0.65f, 0.65f, 0.65f);

		// All three stay hidden until LobKey shows them.
		visuals.SetActive(false);
		key.SetActive(false);
		glowHolder.SetActive(false);

		// Matched by the unsubscribe in OnDestroy.
		ManagerEvents.onTreeFinished += TreeFinished;
	}


	void Update () {
		if (rotateGlow) {
			glowFadeTimer += Time.deltaTime;

			// glowFadeTimer only counts once LobKey sets rotateGlow. After 2 seconds, the shrink
			// and fade start, and glowFading stops them from starting again each frame.
			if (!glowFading && glowFadeTimer > glowFadeWait) {
				iTween.ScaleTo(glowHolder, iTween.Hash("scale", glowHolderFadeScale,
				                                       "time", glowFadeOutTime,
				                                       "easeType", "linear"));
				// Drives GlowAlpha from 1 to 0 over 2.75 seconds, then GlowFinished stops the
				// rotation and hides both glows.
				iTween.ValueTo(gameObject, iTween.Hash("from", 1,
				                                       "to", 0,
				                                       "easeType", "linear", 
				                                       "time", glowFadeOutTime,
				                                       "onupdate", "GlowAlpha",
				                                       "onComplete", "GlowFinished"));
				glowFading = true;
			}

			// Rates are degrees per second, turning the back and front glows in opposite
			// directions.
			glowBack.transform.Rotate(0, 0, rotationBack * Time.deltaTime);
			glowFront.transform.Rotate(0, 0, rotationFront * Time.deltaTime);
		}
	}


	/// <summary>
	/// Removing a handler that was never added is a no-op for C# events, so this works whether or
	/// not SetDraggable ran.
	/// </summary>
	void OnDestroy () {
		ManagerEvents.onTreeFinished -= TreeFinished;
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
	}

	
	void TreeFinished () {
		// Repeated tree-finished events start the lob only once.
		if (!treeFinished) {
			StartCoroutine(LobKey());
			treeFinished = true;
		}
	}

	
	IEnumerator LobKey () {
		float timer = 0.0f;
		// Each yield waits one frame, so the lob begins after lobWait seconds of frame time.
		while (timer < lobWait) {
			yield return 0;
			timer += Time.deltaTime;
		}


		rotateGlow = true;

		visuals.SetActive(true);
		key.SetActive(true);
		glowHolder.SetActive(true);

		// Rises lobHeight easing out for half of lobTime, then falls the same distance after that
		// delay. The net vertical offset is zero when the lob ends.
		iTween.MoveBy(visuals, iTween.Hash("y", lobHeight,
		                                   "time", lobTime * 0.5f,
		                                   "easeType", "easeOutSine"));
		iTween.MoveBy(visuals, iTween.Hash("y", -lobHeight,
		                                   "time", lobTime * 0.5f,
		                                   "delay", lobTime * 0.5f,
		                                   "easeType", "easeInSine"));
		// When this linear move ends after lobTime, SetDraggable runs on this object.
		iTween.MoveTo(visualsStraightPath, iTween.Hash("position", target.transform.position,
		                                               "time", lobTime,
		                                               "easeType", "linear",
		                                               "onComplete", "SetDraggable",
		                                               "onCompleteTarget", gameObject));
		// ScaleFrom starts at the small scale and grows to the object's current scale over the
		// lob.
		iTween.ScaleFrom(visuals, iTween.Hash("scale", visualsStartScale,
		                                      "time", lobTime,
		                                      "easeType", "linear"));
		iTween.ScaleFrom(glowHolder, iTween.Hash("scale", glowHolderStartScale,
		                                         "time", lobTime,
		                                         "easeType", "linear"));
	}
	
	
	/// <summary>
	/// AlphaLevel runs 0 to 1 and is scaled by each glow's maximum. At 0.5 the back glow gets
	/// 0.09375 and the front 0.125.
	/// </summary>
	void GlowAlpha (float AlphaLevel) {
		Color tempColor = glowBack.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel * glowBackAlphaMax;
		glowBack.renderer.material.SetColor("_TintColor", tempColor);
		
		tempColor = glowFront.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel * glowFrontAlphaMax;
		glowFront.renderer.material.SetColor("_TintColor", tempColor);
	}
	
	
	void GlowFinished () {
		rotateGlow = false;
		glowBack.SetActive(false);
		glowFront.SetActive(false);
	}

	
	/// <summary>
	/// Gestures are only heard from here on, so nothing reacts during the lob.
	/// </summary>
	void SetDraggable () {
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_DragEnd += On_DragEnd;
		
		Draggable();
	}


		void On_TouchStart(Gesture gesture) {
		// Fires only for touches on the key itself, and grows it to drag size right away.
		if (keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key) {
			currentlyTouched = currentlySelected = true;
			ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
			if (!ManagerValues.soundsMuted) AudioController.Play("KeySelect");
			scaledUp = true;

			iTween.ScaleTo(key, iTween.Hash("scale", keyDragScale, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
		}
	}


	void On_TouchUp(Gesture gesture) {
		// Handles a plain tap release; a release after dragging goes through On_DragEnd instead.
		if (currentlyTouched && currentlySelected && !currentlyDragged && !ManagerValues.gamePaused) {
			currentlyTouched = false;
			currentlySelected = false;
			ManagerValues.branchSelected = false;
			ManagerValues.hideWand = false;
			scaledUp = false;

			iTween.ScaleTo(key, iTween.Hash("x", keyIconScale.x, "y", keyIconScale.y, "easeType", "easeOutBack", "time", 0.25f,
			                                "loopType", "none", "onComplete", "SetCurrent", "onCompleteTarget", gameObject));
		}
	}


	void On_DragStart(Gesture gesture) {
		if (keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key) {
			// scaledUp skips a second grow tween when the touch start already began one.
			if (!scaledUp) {
				scaledUp = true;
				iTween.ScaleTo(key, iTween.Hash("x", keyDragScale.x,
				                                "y", keyDragScale.y,
				                                "easeType", "easeOutBack",
				                                "time", 0.25f,
				                                "loopType", "none"));
			}

			Vector3 tempPosition = gesture.GetTouchToWordlPoint(iconPosition.z);
			// Stores the offset between finger and key, so dragging keeps the grab point. A touch
			// at x 110 on a key at x 100 stores 10.
			deltaPosition = new Vector3(tempPosition.x - key.transform.position.x, tempPosition.y - key.transform.position.y);
			// The select sound plays here only if On_TouchStart did not already play it.
			if (!currentlyTouched && !ManagerValues.soundsMuted) AudioController.Play("KeySelect");
			currentlyTouched = false;
			currentlyDragged = currentlySelected = true;
			ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
		}
	}
	
	
	void On_Drag(Gesture gesture) {
		if (keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key) {
			if (!scaledUp) {
				scaledUp = true;
				iTween.ScaleTo(key, iTween.Hash("x", keyDragScale.x,
				                                "y", keyDragScale.y,
				                                "easeType", "easeOutBack",
				                                "time", 0.25f,
				                                "loopType", "none"));
			}

			Vector3 tempPosition = gesture.GetTouchToWordlPoint(iconPosition.z);
			// The key follows the finger minus the stored offset, pinned to the icon's z plane.
			key.transform.position = new Vector3(tempPosition.x - deltaPosition.x, tempPosition.y - deltaPosition.y, iconPosition.z);
			// Plays the sound only on the first drag frame that was not preceded by On_DragStart.
			if (!currentlyDragged && !ManagerValues.soundsMuted) AudioController.Play("KeySelect");
			currentlyDragged = currentlySelected = true;
			ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
		}
	}


	void On_DragEnd(Gesture gesture) {
		if (keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key) {
			ManagerValues.hideWand = false;
			currentlyDragged = false;
			currentlySelected = false;
			ManagerValues.branchSelected = false;
			// Every drag release sends the key home; it has no drop target here.
			ReturnHome();
		}
	}
	
	
	/// <summary>
	/// Runs after the lob and after each return tween. Clearing scaledUp lets the next grab grow
	/// the key again.
	/// </summary>
	void Draggable () {
		ManagerValues.branchSelected = false;
		scaledUp = false;
		keyDraggable = true;
	}
	
	
	void ReturnHome () {
		// Grabs are ignored until the return tween calls Draggable.
		keyDraggable = false;
			
		if (key.activeSelf) {
			if (!ManagerValues.soundsMuted) AudioController.Play("Slidewhistle");
			releasePosition = new Vector2(key.transform.position.x,
			                              key.transform.position.y);
			// Feeds ReturnUpdate a 0-to-1 value over 0.5 seconds with a cubic ease-out.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0,
			                                       "to", 1,
			                                       "easeType", "easeOutCubic",
			                                       "time", 0.5f,
			                                       "onupdate", "ReturnUpdate",
			                                       "oncomplete", "Draggable",
			                                       "onCompleteTarget", gameObject));
		}
		else {
			// If the key has been deactivated, the gesture handlers are dropped for good.
			EasyTouch.On_TouchStart -= On_TouchStart;
			EasyTouch.On_TouchUp -= On_TouchUp;
			EasyTouch.On_Drag -= On_Drag;
			EasyTouch.On_DragStart -= On_DragStart;
			EasyTouch.On_DragEnd -= On_DragEnd;
		}
	}
	
	
	void ReturnUpdate (float percentage) {
		// Interpolates with 1 - percentage, so 0 gives drag scale at the release point and 1 gives
		// icon scale at home. For release x 300, icon x 100 and percentage 0.25, x is 100 + 200 ×
		// 0.75 = 250.
		key.transform.localScale = new Vector3(keyIconScale.x + (keyDragScale.x - keyIconScale.x) * (1.0f - percentage),
		                                      keyIconScale.y + (keyDragScale.y - keyIconScale.y) * (1.0f - percentage),
		                                      key.transform.localScale.z);
		key.transform.position = new Vector3(iconPosition.x + (releasePosition.x - iconPosition.x) * (1.0f - percentage),
		                                     iconPosition.y + (releasePosition.y - iconPosition.y) * (1.0f - percentage),
		                                     key.transform.position.z);
	}
}
