using UnityEngine;

/// <summary>
/// Grows in up to four steps as shadows stack over its collider. When the shadow average reaches
/// shadowFinish it glows, raises MushroomActivated and stops listening for shadow checks.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class MushroomControl : MonoBehaviour {

	// =============================================================================================
	//  PUBLIC VARS:
	// =============================================================================================
	
	public GameObject ScaleMaster;
	
	public GameObject mushroom;
	
	public GameObject glow;
	
	public ParticleSystem shadowSparkle;
	
	public ParticleSystem scaleSparkle;
	
	public ParticleSystem finishedSparkle;
	
	public AudioClip soundGrow;
	
	// =============================================================================================
	//  PRIVATE VARS:
	// =============================================================================================
	
	private bool finishedGrowing;
	
	private bool needToScale;
	
	private bool runRaycastAgain;
	
	private int shadowCounter;
	
	private int shadowCounterPrev;
	
	private float attachX;
	
	private float shadowAverage;
	
	private float shadowPrev;
	
	private float startSizeColliderX;
	
	private float startSizeColliderY;
	
	private float scaleStep;
	
	private float nextScaleStep;
	
	private float shadowStep;
	
	private float nextShadowStep;
	
	private int rayStep = 2;
	
	private float attachRange = 200f;
	
	private float shadowFinish = 3f;
	
	private float numSteps = 4f;
	
	private float maxScale = 1f;
	
	private float minScale = 0.5f;
	
	private float originalScreenHeight = 600f;
	
	
	// =============================================================================================
	//  EVENTS:
	// =============================================================================================
	
	void OnEnable () {
		
		// CHECK SHADOWS - RECEIVED >
		ManagerEvents.onCheckShadows += Raycasting;
	}
	
	void OnDisable () {
		
		// CHECK SHADOWS - RECEIVED >
		ManagerEvents.onCheckShadows -= Raycasting;
	}

	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Start () {
		
		// SCREEN SHIT >
		float screenScale = Screen.height / originalScreenHeight;
		// Scales against a 600 px reference height. A 900 px screen gives minScale 0.75 and
		// maxScale 1.5.
		minScale *= screenScale;
		maxScale *= screenScale;
		
		// GET SIZES >
		startSizeColliderX = this.collider.bounds.size.x;
		// Read before the collider is shrunk below, so later resizes scale from the full authored
		// size.
		startSizeColliderY = this.collider.bounds.size.y;
		
		// CALCULATE SIZE - START >
		ScaleMaster.transform.localScale = new Vector3(minScale, minScale, this.transform.localScale.z);
		
		// SET SIZE OF COLLIDER - START >
		(this.collider as BoxCollider).size = new Vector3((this.collider.bounds.size.x*(minScale/this.transform.localScale.x)), (this.collider.bounds.size.y*(minScale/this.transform.localScale.x)), this.collider.bounds.size.z);
		
		// SET VALUES FOR THIS MUSHROOM >
		scaleStep = (maxScale-minScale)/numSteps;
		// With scale 1: scaleStep = (1-0.5)/4 = 0.125 and shadowStep = 3/4 = 0.75, so steps
		// trigger above 0.75, 1.5, 2.25 and at 3.
		nextScaleStep = minScale;
		shadowStep = shadowFinish/numSteps;
		nextShadowStep = shadowStep;
		
		// PREP GLOW >
		glow.SetActive(false);
		
		// SCALE UP RANGE >
		attachRange *= ManagerValues.scaleFactor;
	}
	
	/// <summary>
	/// A step sets runRaycastAgain, so the next frame re-scans with the enlarged collider. Scaling
	/// waits until no re-scan is pending.
	/// </summary>
	private void Update () {
		
		// ARE WE RUNNING THE RAYCAST RECURSIVELY? >
		if (runRaycastAgain) Raycasting(attachX);
		
		// DO WE NEED TO SCALE UP? >
		if (needToScale && !runRaycastAgain) {
			
			// SPARKLE >
			scaleSparkle.Play();
			
			// SFX >
			if (soundGrow && !ManagerValues.soundsMuted) audio.PlayOneShot(soundGrow, 0.67f);
			
			// SCALE UP >
			ScaleUp();
			
			// DONE >
			needToScale = false;
		}
	}
	
	// =============================================================================================
	//  MY METHODS:
	// =============================================================================================
	
	private void Raycasting (float AttachX) {
		
		// SET THE CURRENT BUTTERFLY X LOCATION >
		attachX = AttachX;
		
		// SHADOWS NEARBY? >
		float distance = Mathf.Abs(this.transform.position.x - attachX);
		
		// TURN OFF RECURSION, REMEMBERING WHETHER THIS IS THE RE-SCAN >
		bool isRescan = runRaycastAgain;
		runRaycastAgain = false;
		
		// NOT DONE AND SHADOW CLOSE >
		if (!finishedGrowing && distance < attachRange) {
			
			// STORE >
			shadowCounterPrev = shadowCounter;
			
			// MY X BOUNDS >
			float min = this.collider.bounds.min.x;
			// Bounds are in world space, so the scanned width follows the collider's current size.
			float max = this.collider.bounds.max.x;
			
			// MY X STEP >
			for (float xStep = min; xStep < max; xStep += rayStep) {
				
				// RAYCAST STUFF >
				RaycastHit hit = new RaycastHit();
				// Each column starts at screen height and restarts 0.1 below every hit, so each
				// stacked shadow collider in that column counts once.
				Vector3 from = new Vector3(xStep, Screen.height, this.transform.position.z);
				float dist = Screen.height*2f;
				int layerMask = 512;
				bool on = true;
				
				// RAYCAST THIS VERTICAL >
				while (on) {
					
					// FOUND ONE? >
					if (Physics.Raycast(from, -Vector3.up, out hit, dist, layerMask)) {
				
						// SHADOW HIT, KEEP SEARCHING >
						from = new Vector3(xStep, hit.point.y-0.1f, this.transform.position.z);
						// The counter only grows or is rolled back, so it accumulates across
						// calls. Example: a 20-wide collider with rayStep 2 scans 10 columns; 15
						// hits give an average of 1.5.
						shadowCounter++;
					
					// DONE >
					} else {
						
						// NO MORE HITS >
						on = false;
						
					}
				}
				
			}//forY
		
			// HOW MANY LINES WE TEST? >
			float maxTestNum = (max-min)/rayStep;
			
			// CALCULATE AVERAGE >
			shadowAverage = shadowCounter/maxTestNum;
			
			// SHADOWS CHANGED >
			if (shadowPrev != shadowAverage) {
				
				// REACHED NEXT LIMIT? >
				if (shadowAverage > nextShadowStep) {
					
					// NEXT STEP TO LOOK FOR >
					nextShadowStep += shadowStep;
					
					// NEXT SCALING STEP >
					nextScaleStep += scaleStep;
					
					// COLLIDER RESIZE, GET TO ACTUAL SIZE >
					(this.collider as BoxCollider).size = new Vector3((startSizeColliderX*(nextScaleStep/this.transform.localScale.x)), (startSizeColliderY*(nextScaleStep/this.transform.localScale.x)), this.collider.bounds.size.z);
					
					// ACTIVATE RECURSIVE RAYCAST AND SCALE UP >
					runRaycastAgain = true;
					// The counter is rolled back so the re-scan next frame recounts these shadows
					// with the larger collider instead of adding them twice.
					needToScale = true;
					
					// KILL THE SHADOW COUNT SO WE DON'T HAVE DOUBLE COUNT OF SHADOWS >
					shadowCounter = shadowCounterPrev;
					
					// ARE WE DONE >
					if (shadowAverage >= shadowFinish) {
						
						// FINISHED THIS UP >
						finishedSparkle.Play();
						// Finishing cancels the re-scan and sets nextScaleStep to maxScale, so the
						// pending scale jumps straight to full size. Later shadow events are
						// ignored after the unsubscribe.
						finishedGrowing = true;
						
						// ACTIVATE THE GLOW >
						glow.SetActive(true);
						
						// SFX >
						if (!ManagerValues.soundsMuted) AudioController.Play("MushroomGlow");
						
						// RESET BT RECURSION >
						runRaycastAgain = false;
						
						// FINALLY MAX OUT SCALE >
						nextScaleStep = maxScale;
						
						// SEND EVENT FOR ALL PLANTS TO CHECK WHAT HAPPENED >
						ManagerEvents.MushroomActivated(this.transform.position.x);
						
						// NO MORE CHECKING SHADOWS >
						ManagerEvents.onCheckShadows -= Raycasting;
					}
					
				//NOT NEW STEP, JUST SPARKLE >
				} else {
					
					// RECURSION ON, DON'T SPARKLE >
					if (isRescan) {
						
						// JUST IGNORE THIS UPDATE >
						runRaycastAgain = false;
						
					//SHADOW CHANGED SPARKLE ABOUT IT >
					} else {
						
						// NO HELP US ALL >
						shadowSparkle.Play();
						
						// SFX >
						if (!ManagerValues.soundsMuted) {
							
							// SHADOW+ >
							if (finishedGrowing) AudioController.Play("MushroomChimes", 0.5f, 0f, 0f);
							
							// SHADOW- >
							else AudioController.Play("MushroomChimes");
						}
					}
				}
			}
			// Updated only when within attachRange. The comparison above uses exact float
			// inequality.
			shadowPrev = shadowAverage;
			
		}//if attachRange
		
		// DO WE NEED TO SCALE UP? >
		if (needToScale && !runRaycastAgain) {
			
			// GO WILD >
			scaleSparkle.Play();
			
			// SFX >
			if (!ManagerValues.soundsMuted) {
				
				// SHADOW+ >
				if (finishedGrowing) AudioController.Play("MushroomChimes", 0.5f, 0f, 0f);
				
				// SHADOW- >
				else AudioController.Play("MushroomChimes");
				
				// GROW SFX >
				if (soundGrow) audio.PlayOneShot(soundGrow, 0.67f);
			}
			
			// SCALE UP >
			ScaleUp();
			
			// DONE >
			needToScale = false;
		}
	}
	
	// -------------------------------------------------
	// 
	// 		NAME:	ScaleUp
	// -------------------------------------------------
	private void ScaleUp () {
		// Reads nextScaleStep at call time. A new 0.25 s tween can start while an earlier one is
		// still running.
		iTween.ScaleTo(ScaleMaster, iTween.Hash("x", nextScaleStep, "y", nextScaleStep, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"
		));
	}
}
