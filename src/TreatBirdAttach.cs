/*
 * Drives a perched bird sprite that, once the base class reports done, flies out along a random
 * path from time to time, pauses, and comes back. Start records the base scales and random first
 * waits. Update records the perch position and starts flights in three ways: idle flights on a
 * timer, a death flight when a plant dies, and hover flights through FlightInitializer. Update
 * also swaps between the perched, flight and ghost sprites. Each trigger calls DirectionRandomizer
 * and then GenerateRandomPath before it sets flying, and FlightAnim moves meshContainer out,
 * pauses, and returns along a new path played backwards. While it flies, its trigger notifies the
 * nests, butterflies and hives it passes.
 */
using UnityEngine;

public class TreatBirdAttach : TreatAttach {

	public GameObject meshContainer;
	public GameObject visualFlight;
	public GameObject visualGhost;
	public Texture[] flightAnimFrames;
	public string soundClip;
	/// <summary>
	/// Flight texture frames per second; a frame lasts 1/75 second, and FlightAnim advances at most
	/// one frame per update.
	/// </summary>
	private float flightAnimFPS = 75.0f;
	private float flightAnimFrameTimer;
	private float flightAnimFrameLength;
	private int flightAnimNumberFrames;
	private int flightAnimCurrentFrame;
	private float idleWaitMin = 3.0f;
	private float idleWaitMax = 6.0f;
	private float idleWaitMinStart = 2.0f;
	private float idleWaitMaxStart = 4.0f;
	private float idleTimer;
	private float idleWait;
	private bool idleAnimating;
	private float flightTimer;
	private float flightWaitMin = 12.0f;
	private float flightWaitMax = 18.0f;
	/// <summary>
	/// The first idle flight comes 8 to 12 seconds of unpaused perched time after the bird is done;
	/// later flights come 12 to 18 seconds apart.
	/// </summary>
	private float flightWaitMinStart = 8.0f;
	private float flightWaitMaxStart = 12.0f;
	private float flightWait;
	private bool flying;
	private bool flyingRightofTree;
	/// <summary>
	/// True on the outbound leg and false on the return, which FlightAnim plays as the path in
	/// reverse.
	/// </summary>
	private bool flyingOut = true;
	private bool flyingPause;
	private float flyingPauseTimer;
	private float flyingPauseWait = 2.5f;
	/// <summary>
	/// Random ±1.5 seconds added to the 2.5-second pause at the far end; it is drawn again after
	/// each pause.
	/// </summary>
	private float flyingPauseVariation;
	private float flyingPauseVariationRange = 1.5f;
	/// <summary>
	/// Set to Screen.width in Start: the distance from the perch to the end point of each path.
	/// </summary>
	private float pathLength;
	private float pointDeviation;
	/// <summary>
	/// Number of wander points between the start and end of each path, so path holds four points.
	/// </summary>
	private int pointCount = 2;
	private float pathTimer;
	private float pathTime = 2.5f;
	/// <summary>
	/// Random ±0.6 seconds per path, so one leg lasts 1.9 to 3.1 seconds.
	/// </summary>
	private float pathTimeVariation;
	private float pathTimeVariationRange = 0.6f;
	/// <summary>
	/// Degrees of tilt about z; each path is rotated by a random angle from -10 to 25, so a path
	/// rises more often than it dips.
	/// </summary>
	private float pathRotationDeviationUp = 25;
	private float pathRotationDeviationDown = 10;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private Vector3[] path;
	private float doneWait = 0.5f;
	private float doneTimer;
	private bool mouseReady;
	private bool startPositionSet;
	private Vector3 visualFlightScale;
	private Vector3 visualGhostScale;
	private Vector3 visualScale;
	/// <summary>
	/// Limits the mid-return reversal after a plant death to one per bird.
	/// </summary>
	private bool deathFlipped;

	// Use this for initialization
	public override void Start () {
		base.Start ();
		//initializing idle time
		idleWait = Random.Range (idleWaitMinStart, idleWaitMaxStart);
		flightWait = Random.Range (flightWaitMinStart, flightWaitMaxStart);
		flyingPauseVariation = Random.Range (-flyingPauseVariationRange, flyingPauseVariationRange);

		pathLength = Screen.width;
		pointDeviation = pathLength * 0.2f;

		visualFlight.renderer.enabled = false;
		visualGhost.renderer.enabled = false;

		visualFlightScale = visualFlight.transform.localScale;
		visualGhostScale = visualGhost.transform.localScale;
		visualScale = visual.transform.localScale;

		flightAnimFrameLength = 1.0f / flightAnimFPS;
		flightAnimNumberFrames = flightAnimFrames.Length;

		// The tutorial bird waits 2 seconds instead of 0.5 before it reacts to the pointer.
		if (ManagerValues.showTutBird){
			doneWait = 2.0f;
		}

		if (flipped) {
			visualGhost.transform.localScale = new Vector3(-visualGhostScale.x, visualGhostScale.y, visualGhostScale.z);
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();

		if (done) {
			// The perch position is taken on the first done frame, and every path starts there.
			if (!startPositionSet) {
				startPosition = transform.position;
				startPositionSet = true;
			}
			if (!idleAnimating && !ManagerValues.gamePaused && !flying) {
				IdleFlightTrigger();
			}

			if (!mouseReady && !ManagerValues.gamePaused) {
				doneTimer += Time.deltaTime;
				if (doneTimer >= doneWait) {
					mouseReady = true;
				}
			}

			DeathFlightTrigger();
			
			// While the bird flies, the perched sprite is hidden and the flight sprite is shown;
			// the ghost is shown too, unless a plant has died.
			if (flying) {
				visualFlight.renderer.enabled = true;
				if (!ManagerValues.aPlantDied) {
					visualGhost.renderer.enabled = true;
				}
				
				visual.renderer.enabled = false;
				
				if (!ManagerValues.gamePaused) {
					FlightAnim();
				}
			} else {
				visualFlight.renderer.enabled = false;
				visualGhost.renderer.enabled = false;
				visual.renderer.enabled = true;
			}
		}
	}

	void IdleFlightTrigger() {
		flightTimer += Time.deltaTime;
		//wait a bit before moving, this is your flight trigger or whatever
		if (flightTimer > flightWait) {
			DirectionRandomizer();
			GenerateRandomPath();
			flying = true;
			flightTimer = 0;
			flightWait = Random.Range(flightWaitMin, flightWaitMax);
		}
	}

	/// <summary>
	/// Builds four points: the start, two wander points and an end point. All but the start are
	/// rotated by one random tilt, mirrored in x for a leftward flight, and offset by
	/// startPosition. With Screen.width 900, the end is at (900, 0) and the wander points are at x
	/// 300 and 600, with y within ±180, before the tilt. Mirroring after the rotation keeps y, so a
	/// positive tilt raises the path on either side.
	/// </summary>
	void GenerateRandomPath () {
		path = new Vector3[pointCount + 2];
		path[0] = startPosition;
		float deviationSpacing = pathLength / (pointCount + 1);
		float rotationDeviation = Random.Range(-pathRotationDeviationDown, pathRotationDeviationUp);
		Quaternion rotationDeviationQ = Quaternion.Euler(0, 0, rotationDeviation);
		
		path[pointCount + 1] = new Vector3(pathLength, 0, 0); 
		path[pointCount + 1] = rotationDeviationQ * path[pointCount + 1];
		if (!flyingRightofTree) {
			path[pointCount + 1] = new Vector3(-path[pointCount + 1].x, path[pointCount + 1].y, path[pointCount + 1].z);
		}
		path[pointCount + 1] = path[pointCount + 1] + startPosition;
		
		for (var i = 1; i < pointCount + 1; i++) {
			float pointDeviationHere = Random.Range(-pointDeviation, pointDeviation);
			float xOffset = deviationSpacing * i;
			path[i] = new Vector3(xOffset, pointDeviationHere, 0); 
			path[i] = rotationDeviationQ * path[i];
			if (!flyingRightofTree) {
				path[i] = new Vector3(-path[i].x, path[i].y, path[i].z);
			}
			path[i] = path[i] + startPosition;
		}

		pathTimeVariation = Random.Range(-pathTimeVariationRange, pathTimeVariationRange);
	}

	void FlightAnim() {
		pathTimer += Time.deltaTime;

		if (!flyingPause) {
			//if the timer has exceeded the journey time, end the path
			if (pathTimer >= pathTime + pathTimeVariation) {
				// The outbound leg ends in a pause at the far end; after a plant death, the bird
				// is deactivated there instead of returning.
				if (flyingOut) {
					flyingPause = true;
					flyingOut = false;
					if (ManagerValues.aPlantDied) {
						gameObject.SetActive(false);
					}
				} else {
					//when birds land on the tree, they are back at the start position, so lets clean up our flight anim
					meshContainer.transform.localPosition = new Vector3(0,0,0);
					//at the end of the initial path, the last path node is the end node except if its returning
					if (path[pointCount + 1].x < path[0].x) {
						// The perched and ghost sprites face a way that depends on which side the
						// latest path ends on; a flipped bird uses the opposite sign for its
						// visual.
						visualGhost.transform.localScale = new Vector3(-visualGhostScale.x, visualGhostScale.y, visualGhostScale.z);
						if (flipped) {
							visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
						} else {
							visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
						}
					} else {
						visualGhost.transform.localScale = new Vector3(visualGhostScale.x, visualGhostScale.y, visualGhostScale.z);
						if (flipped) {
							visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
						} else {
							visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
						}
					}
					
					// Landing ends the flight, so Update shows the perched sprite again and idle
					// timing resumes.
					flying = false;
					flyingOut = true;
					pathTimer = 0;

				}
			} else {
				//otherwise keep following the path
				if ((flyingOut && path[pointCount + 1].x > path[0].x) || (!flyingOut && path[pointCount + 1].x < path[0].x)) {
					//change the direction based on the position in the path
					visualFlight.transform.localScale = new Vector3(-visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
				} else {
					// This branch covers moving toward −x; the mirrored branch above covers moving
					// toward +x, either out to a right-hand end or back from a left-hand end.
					visualFlight.transform.localScale = new Vector3(visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
				}

				float pathFraction = pathTimer / (pathTime + pathTimeVariation);

				//if a plant dies before the bird leaves the tree, the bird returns to its nest. we have to watch out for mid-path changes in direction. turning the bird around mid flight messes everything up, so we change the path to fix it.
				if (!flyingOut && !deathFlipped && ManagerValues.aPlantDied) {
					// Mirroring the timer keeps the bird in place while it turns. With a duration
					// of 2.5 and a timer of 1.0, the return fraction is 0.6; the timer becomes
					// 1.5, and the outbound fraction is 0.6 again. The bird then heads back out
					// and is deactivated at the end.
					pathTimer = pathTime + pathTimeVariation - pathTimer;
					pathFraction = pathTimer / (pathTime + pathTimeVariation);
					flyingOut = true;
					deathFlipped = true;
				}

				// The frame is drawn before the counters advance and wrap, so flightAnimFrames
				// must not be empty.
				visualFlight.renderer.material.mainTexture = flightAnimFrames[flightAnimCurrentFrame];
				flightAnimFrameTimer += Time.deltaTime;
				if (flightAnimFrameTimer >= flightAnimFrameLength) {
					flightAnimCurrentFrame += 1;
					flightAnimFrameTimer = 0;
				}
				if (flightAnimCurrentFrame >= flightAnimNumberFrames) {
					flightAnimCurrentFrame = 0;
				}

				if (!flyingOut) {
					//go in reverse
					pathFraction = 1.0f - pathFraction;
				} 
				// iTween moves meshContainer to this fraction of the way along the curve through
				// the path points.
				iTween.PutOnPath(meshContainer, path, pathFraction);
			}
		} 
		//if the bird is in pausemode
		else {
			// At the end of the pause, a fresh random path on the same side is generated and
			// played from its end back to startPosition, so the return need not retrace the
			// outbound path.
			flyingPauseTimer += Time.deltaTime;
			if (flyingPauseTimer >= flyingPauseWait + flyingPauseVariation) {
				flyingPause = false;
				flyingPauseTimer = 0;
				flyingPauseVariation = Random.Range(-flyingPauseVariationRange, flyingPauseVariationRange);
				GenerateRandomPath();
				flyingOut = false;
				pathTimer = 0;
			}
		}
	}
	
	/// <summary>
	/// Hovering over a perched, ready bird launches a flight with sound; OnMouseOver repeats the
	/// check on every frame, so a bird that lands under the pointer takes off again.
	/// </summary>
	void OnMouseEnter () {
		//if it's idle, it's not currently fluttering, and the game is not paused
		if (mouseReady && !ManagerValues.gamePaused && !flying && !ManagerValues.branchSelected) {
			FlightInitializer();
		}
	}
	
	void OnMouseOver () {
		if (mouseReady && !ManagerValues.gamePaused && !flying && !ManagerValues.branchSelected) {
			FlightInitializer();
		}
	}

	void FlightInitializer() {
		idleAnimating = false;
		idleTimer = 0f;
		DirectionRandomizer();
		GenerateRandomPath();
		flying = true;
		flightTimer = 0f;
		if (!ManagerValues.soundsMuted) { AudioController.Play(soundClip); }
	}

	/// <summary>
	/// After a plant death, a perched bird takes off without sound; the outbound end then
	/// deactivates it, so it does not land again.
	/// </summary>
	void DeathFlightTrigger() {
		if (!flying && ManagerValues.aPlantDied) {
			DirectionRandomizer();
			GenerateRandomPath();
			flying = true;
			flightTimer = 0;
		}
	}

	void DirectionRandomizer() {
		float randomDirection = Random.Range (0f, 1f);
		// Each side is chosen with about even odds.
		if (randomDirection > 0.5) {
			flyingRightofTree = true;
		} else {
			flyingRightofTree = false;
		}
	}

	/// <summary>
	/// Only a flying bird, and only while no plant has died, sends BirdFlyingBy to the collider it
	/// enters.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		if (flying && !ManagerValues.aPlantDied) {
			if (other.gameObject.CompareTag ("Nest") || other.gameObject.CompareTag ("Butterfly") || other.gameObject.CompareTag ("BeeHive")) {
				other.gameObject.SendMessage ("BirdFlyingBy");
			}
		}
	}
}
