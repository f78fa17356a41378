using UnityEngine;

/// <summary>
/// Tutorial variant. Any change in the shadow average scales it once, and the second change
/// finishes it no matter how large the average is.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class TutMushroomControl : MonoBehaviour {
	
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
	
	private bool scaledOnceAlready;
	
	private int rayStep = 2;
	
	
	private float attachRange = 200f;
	
	private float shadowFinish = 3f;
	
	private float numSteps = 2f;
	
	private float maxScale = 1f;
	
	private float minScale = 0.75f;
	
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
		
		// SCALE UP >
		minScale *= ManagerValues.scaleFactor;
		// Uses ManagerValues.scaleFactor rather than screen height. At factor 1: scaleStep =
		// (1-0.75)/2 = 0.125.
		maxScale *= ManagerValues.scaleFactor;
		
		// SET VALUES FOR THIS MUSHROOM >
		scaleStep = (maxScale-minScale)/numSteps;
		nextScaleStep = minScale;
		shadowStep = shadowFinish/numSteps;
		// nextShadowStep is computed but no threshold below reads it; only the change count
		// matters.
		nextShadowStep = shadowStep;
		
		// PREP GLOW >
		glow.SetActive(false);
		
		// SCALE UP RANGE >
		attachRange *= ManagerValues.scaleFactor;
		
		// GET SIZES >
		startSizeColliderX = this.collider.bounds.size.x;
		// Read before the collider is shrunk, so resizes start from the authored size.
		startSizeColliderY = this.collider.bounds.size.y;
		
		// CALCULATE SIZE - START >
		ScaleMaster.transform.localScale = new Vector3(minScale, minScale, this.transform.localScale.z);
		
		// SET SIZE OF COLLIDER - START >
		(this.collider as BoxCollider).size = new Vector3((this.collider.bounds.size.x*(minScale/this.transform.localScale.x)), (this.collider.bounds.size.y*(minScale/this.transform.localScale.x)), this.collider.bounds.size.z);
	}
	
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
		
		// TURN OFF RECURSION >
		runRaycastAgain = false;
		
		// NOT DONE AND SHADOW CLOSE >
		if (!finishedGrowing && distance < attachRange) {
			
			// STORE >
			shadowCounterPrev = shadowCounter;
			
			// MY X BOUNDS >
			float min = this.collider.bounds.min.x;
			float max = this.collider.bounds.max.x;
			
			// MY X STEP >
			for (float xStep = min; xStep < max; xStep += rayStep) {
				
				// RAYCAST STUFF >
				RaycastHit hit = new RaycastHit();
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
				
				// SCALE UP NEEDED >
				needToScale = true;
				
				// NEXT SCALING STEP >
				nextScaleStep += scaleStep;
				
				// COLLIDER RESIZE, GET TO ACTUAL SIZE >
				(this.collider as BoxCollider).size = new Vector3((startSizeColliderX*(nextScaleStep/this.transform.localScale.x)), (startSizeColliderY*(nextScaleStep/this.transform.localScale.x)), this.collider.bounds.size.z);
				
				// SECOND PASS? >
				if (scaledOnceAlready) {
					
					// FINISHED THIS UP >
					finishedSparkle.Play();
					// A rise or a fall in the average both count as a pass.
					finishedGrowing = true;
					
					// ACTIVATE THE GLOW >
					glow.SetActive(true);
					
					// SFX >
					if (!ManagerValues.soundsMuted) AudioController.Play("MushroomGlow");
					
					// FINALLY MAX OUT SCALE >
					nextScaleStep = maxScale;
					
					// SEND EVENT FOR ALL PLANTS TO CHECK WHAT HAPPENED >
					ManagerEvents.MushroomActivated(this.transform.position.x);
					
					// NO MORE CHECKING SHADOWS >
					ManagerEvents.onCheckShadows -= Raycasting;
					
				//FIRST PASS? >
				} else {
					
					// The first pass only scales up. The scale runs in this same call because no
					// re-scan is used here.
					scaledOnceAlready = true;
					
				}//if scaledOnceAlready
				
			}//if shadow not equal
			
			// STORE >
			shadowPrev = shadowAverage;
		}//if close enough
		
		// DO WE NEED TO SCALE UP? >
		if (needToScale) {
			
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
		iTween.ScaleTo(ScaleMaster, iTween.Hash("x", nextScaleStep, "y", nextScaleStep, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"
		));
	}
}
