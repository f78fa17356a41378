using UnityEngine;

/// <summary>
/// Fades in at the tree, follows a random path until it drops below groundY, rests there, then
/// fades out and destroys itself once lifetime has passed.
/// </summary>
public class PetalPath : MonoBehaviour {

	// ================================================ 
	// VARIABLES ==================================== >
	// ================================================ 
	
	// INTERNAL >
	public GameObject visual;
	private bool raisedToHigh;
	private bool droppedToLow;
	private float timer;
	private Vector3[] path;
	private Vector3 rootPosition;
	
	private bool fadingOut;
	
	// =======================================>
	int pointCount = 5;
	float pathLength = 800;
	float pointDeviation = 100;
	float pathTime = 19;
	float pathTimeVariation = 3;
	float pathRotation = -90; //from the pivot not the front
	float pathRotationDeviation = 45; //from the pivot not the front
	
	// FLOAT
	float petalRotation = 30;
	float petalRotationDeviation = 15;
	float lifetime = 180;
	float groundY = -275f;
	float groundDeviation = 8f;
	private bool floating = true;
	
	// =============================================================================================
	
	float originalScreenHeight = 600f;
	
	// ================================================ 
	// EVENTS ======================================= >
	// ================================================ 
	
	private void Awake () {
		
		// With both tiers shown, lifetime 180 becomes 118.8 s.
		if (ManagerValues.showTreeFlowersTier1 && ManagerValues.showTreeFlowersTier2) lifetime *= 0.66f;
		
		// SCREEN SIZE >
		float screenScale = Screen.height / originalScreenHeight;
		// On a 900 px screen pathLength becomes 1200 and groundY becomes -412.5.
		pathLength *= screenScale;
		pointDeviation *= screenScale;
		groundY *= screenScale;
		groundDeviation *= screenScale;
		
		// The spawn offset is scaled too, so petals keep the same place relative to the tree on
		// any screen.
		this.transform.localPosition = new Vector3(screenScale*this.transform.localPosition.x, screenScale*this.transform.localPosition.y, this.transform.localPosition.z);
		
		
		// BEGIN HIDDEN >
		Fading(0);
	}

	private void Start () {
		
		// CREATE THE PATH >
		rootPosition = this.transform.position;
		// The spin speed ends up between 15 and 45 deg/s, with a random sign.
		petalRotation += Random.Range(-petalRotationDeviation, petalRotationDeviation);
		float rando = Random.value;
		if (rando > 0.5f) petalRotation *= -1;
		groundY += Random.Range(-groundDeviation, groundDeviation);
		
		// CREATE NEW PATH >
		GenerateRandomPath();

		// SPAWN IN >
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", 0.25f, "onupdate", "Fading"));
	}

	/// <summary>
	/// The timer runs from the first frame, so lifetime counts floating time as well. fadingOut
	/// stops the fade tween from being started every frame.
	/// </summary>
	private void Update () {
		
		// TIMER >
		timer += Time.deltaTime;
		
		// RUN THROUGH THE PATH >
		if (floating) {
			
			// DID WE GET BELOW GROUND LEVEL YET? >
			if (this.transform.position.y <= groundY) {
				// Once landed, the petal never floats again.
				floating = false;
			} else {
				FloatLeaf();
			}
			
		} else if (!fadingOut && timer >= lifetime) {
			
			// DEAL WITH PETAL BEING DESTROYED AFTER BUTTERFLY EATS THEM BEFORE FADE >
			fadingOut = true;
			
			// FADE OUT, THEN REMOVE PETAL >
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", 2, "onupdate", "Fading", "onComplete", "DestroyMe", "onCompleteTarget", this.gameObject));
		}
		
		
		// CHECK FOR TREE OR FINISH RESOLUTION >
		CheckResolution();
	}
	
	
	// =============================================================================================
	//  MY METHODS:
	// =============================================================================================
	
	private void Fading (float AlphaLevel) {
		
		// GET COLOUR >
		Color theCol = visual.renderer.material.GetColor("_TintColor");
		
		// ALTER COLOUR >
		theCol.a = AlphaLevel;
		
		// FEED BACK TO RENDERER >
		visual.renderer.material.SetColor("_TintColor", theCol);
	}
	
	/// <summary>
	/// Path progress is timer/pathTime, so it reaches the end after 19 s.
	/// </summary>
	private void FloatLeaf () {
		
		// ROTATE LEAF
		this.transform.Rotate(0f, 0f, petalRotation*Time.deltaTime, Space.World);
		
		// PERCENT COMPLETE OF PATH TIME >
		float percentage = timer/pathTime;
		
		// MOVE ON PATH >
		iTween.PutOnPath(this.gameObject, path, percentage);
	}
	
	/// <summary>
	/// raisedToHigh is set on the first frame after a death; droppedToLow is set only once
	/// viewTreeAgain becomes true.
	/// </summary>
	private void CheckResolution () {
		
		// A PLANT HAS DIED >
		if (ManagerValues.aPlantDied) {
			
			// PHASE 1 >
			if (!raisedToHigh) {
				
				raisedToHigh = true;
				
			// PHASE 2 >
			} else if (!droppedToLow) {
				
				// CAMERA DONE ZOOM >
				if (ManagerValues.viewTreeAgain) {
					
					// DONE >
					droppedToLow = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Invoked by name from the iTween onComplete, so renaming it breaks the removal.
	/// </summary>
	private void DestroyMe () {
		Object.Destroy(this.gameObject);
	}
	
	// -------------------------------------------------
	// 		NAME:  GenerateRandomPath
	// -------------------------------------------------
	private void GenerateRandomPath () {
		
		// COMPLETE PATH HAS THE START AND THE END AS EXTRA POINTS >
		path = new Vector3[pointCount+2];
		
		// FIRST POINT IS TREE POINT >
		path[0] = rootPosition;
		
		// DIVIDE IN EQUAL STEPS >
		float XSTEP = pathLength/(pointCount+1);
		
		// GET THE ROTATION OF ENTIRE PATH (KEEP IT PURE) >
		float Rotation = pathRotation + Random.Range(-pathRotationDeviation, pathRotationDeviation);
		// The angle is -90 ± 45 degrees about z, and every point is rotated by it.
		Quaternion quat = Quaternion.Euler( 0f, 0f, Rotation);
		
		// END POINT IS JUST END OF PATH, NO RANDOM >
		path[pointCount+1] = new Vector3(pathLength, 0, 0);
		// The end point lies a full pathLength along the rotated x axis. At -90 degrees that is
		// straight down from the root.
		path[pointCount+1] = quat * path[pointCount+1];
		path[pointCount+1] = path[pointCount+1] + rootPosition;

		// ROTATE AND OFFSET FOR EVERY POINT >
		for (int i = 1; i < pointCount+1; i++) {
			
			// RANDOM MOVE Y >
			float Y = Random.Range(-pointDeviation, pointDeviation);
			
			// X MOVE OUT >
			float X = XSTEP*i;
			
			// SET THIS POINT >
			path[i] = new Vector3( X, Y, 0f);
			
			// CHANGE VECTOR BASED ON ROTATION >
			path[i] = quat * path[i];

			// ADD TO PARENT'S LOCATION >
			path[i] = path[i] + rootPosition;
		}
	}
	
	/// <summary>
	/// The path holds pointCount+2 = 7 points: root, 5 jittered points at XSTEP = 800/6 ≈ 133.3
	/// apart, and the end.
	/// </summary>
	private void OnDrawGizmos () {
	}
}
