/*
 * Gives an attached butterfly treat its perching and flight behaviour, driven from Update once the
 * base class sets done. Attach perches it at the nearest entry of the ManagerValues perch arrays,
 * and perch ownership is shared with other butterflies through ManagerValues.perchAvailable, with
 * targetMemberPrev holding this one's claim. Mouse hover, a nearby plant shake or BirdFlyingBy go
 * through FlightInitializer, PickNewFlower and GenerateFlowerPath to fill path and set flying, and
 * when a plant dies GenerateDeathPath builds a screen-wide exit path instead. While flying,
 * FlightAnim moves the object along path with iTween.PutOnPath, ping-pongs the flap textures and
 * mirrors the visual toward the direction of travel.
 */
using UnityEngine;

public class TreatButterflyAttach : TreatAttach {
	
	// MISC PRIVATE
	bool facingRight = true;
	Vector3 visualFlightScale;
	/// <summary>
	/// Local scale of the visual with x made positive, taken in Start; facing right uses it as is
	/// and facing left negates x.
	/// </summary>
	Vector3 visualScale;
	
	/// <summary>
	/// Perch index this butterfly holds in perchAvailable, or -1 when it holds none; PickNewFlower
	/// frees it before taking a new one.
	/// </summary>
	private int targetMemberPrev = -1;
	/// <summary>
	/// Flap frames advance at most once per frame, after 1/60 s has built up.
	/// </summary>
	private float flightAnimFPS = 60;
	
	// IDLE ANIM PRIVATE
	private float idleTimer;
	/// <summary>
	/// First waits come from the Start ranges (2 to 4 s, 8 to 12 s for flight); later waits come
	/// from the min/max pair.
	/// </summary>
	private float idleWait;
	private float idleWaitMin = 3;
	private float idleWaitMax = 6;
	private float idleWaitMinStart = 2;
	private float idleWaitMaxStart = 4;
	private bool idleAnimating;
	
	// FLIGHT ANIM PRIVATE
	public Texture idleFrame;
	public Texture[] flightAnimFrames;
	
	float flightAnimFrameTimer;
	float flightAnimFrameLength;
	bool flappingDown = true;
	int flightAnimNumberFrames;
	int flightAnimCurrentFrame;
	
	// IDLE FLIGHT PRIVATE
	private float flightTimer;
	private float flightWait;
	private float flightWaitMin = 12;
	private float flightWaitMax = 18;
	private float flightWaitMinStart = 8;
	private float flightWaitMaxStart = 12;
	private bool flying;
	
	// IDLE FLIGHT PATH PRIVATE
	private int pointCount;
	private float pathLength;
	float pathTimer;
	float pathTime;
	float pathTimeVariation;
	private float pathStep = 100;
	private float pointDeviation = 60;
	private float pathRate = 0.5f;
	private float pathTimeVariationRange = 0.2f;
	private float pathRotationDeviationUp = 25;
	private float pathRotationDeviationDown = 10;
	float pathPrevX;
	
	// DEATH
	private bool exiting;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3[] path;
	
	// TOUCH
	float doneTimer;
	float doneWait = 0.001f;
	bool mouseReady = false;
	bool startPositionSet;
	bool isFirstTouch = true;
	
	// PLANT SHAKING
	float shakeRangeX = 50;
	float shakeRangeY = 70;
	
	// UNSUBSCRIBE
	float unsubscribeTimer;
	float unsubscribeWait = 0.1f;
	bool unsubscribed;
	
	// COLLISION DETECTION
	float minFlightDistance = 100;
	
	/// <summary>
	/// Removes the plant-shaking handler so the event no longer calls into this object once it is
	/// destroyed.
	/// </summary>
	public override void OnDestroy() {
		base.OnDestroy();
		ManagerEvents.onPlantShaking -= PlantShaking;
	}
	
	public override void Start() {
		base.Start();
		
		idleWait = Random.Range(idleWaitMinStart, idleWaitMaxStart);
		flightWait = Random.Range(flightWaitMinStart, flightWaitMaxStart);
		pathLength = Screen.width;
		visualScale = new Vector3(Mathf.Abs(visual.transform.localScale.x), visual.transform.localScale.y, visual.transform.localScale.z);
		flightAnimFrameLength = 1/flightAnimFPS;
		flightAnimNumberFrames = flightAnimFrames.Length;
		
		// These distances are multiplied in place, so Start must run only once; with scaleFactor
		// 0.5, pathStep becomes 50.
		pointDeviation *= scaleFactor;
		minFlightDistance *= scaleFactor;
		pathStep *= scaleFactor;
		shakeRangeX *= scaleFactor;
		shakeRangeY *= scaleFactor;
	}
	
	public override void FlipManually() {
		base.FlipManually();
		// Keeps the facing flag in step with the flipped visual, so FlightAnim's mirroring logic
		// starts from the right side.
		facingRight = false;
	}
	
	public override void Update() {
		base.Update();
		
		if(done) {
			
			// The landing position is recorded once, on the first frame after attaching.
			if(!startPositionSet) {
				startPosition = transform.position;
				startPositionSet = true;
				pathPrevX = transform.position.x;
			}
			
			// allow small timer to pass before mouseover ready
			if (!mouseReady && doneTimer < doneWait) {
				// Time only counts while the game is neither paused nor finished; once it passes
				// the 0.001 s wait, input is enabled and the butterfly takes its first flight,
				// which plays the flutter sound rather than a giggle.
				if (!ManagerValues.gamePaused && !ManagerValues.treeFinished) {
					doneTimer += Time.deltaTime;
					if (doneTimer >= doneWait) {
						mouseReady = true;
						FlightInitializer(true, false);
					}
				}
			}
			
			// Checked every frame after attaching, so a dead plant starts the exit flight even
			// during a normal flight.
			DeathFlightTrigger();
				
			if(flying && !ManagerValues.gamePaused) {
				FlightAnim();
			}
		}
		
		// After the tree finishes, the handler is removed once 0.1 s of frame time has passed.
		if(!unsubscribed && ManagerValues.treeFinished) {
			unsubscribeTimer += Time.deltaTime;
			if(unsubscribeTimer >= unsubscribeWait) {
				ManagerEvents.onPlantShaking -= PlantShaking;
				unsubscribed = true;
			}
		}
	}

	public override void Attach() {
		
		done = true;
		canAttach = isCurrentPiece = false;
		
		parentConnector.SetActive(false);
		outline.SetActive(false);
		IndicatorAlpha(true);
		
		// move Z axis
		float zAtt = ManagerValues.treatsZaxis + ManagerValues.placementTreatOffset;
		transform.position = new Vector3(transform.position.x, transform.position.y, zAtt);
		ManagerValues.TreatPlaced();
		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.SlideDown();
		
		ManagerEvents.ReturnParticles();
		
		// perch on the closest flower
		targetMemberPrev = 0;
		Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
		
		// Index 0 starts as the best perch and each later one replaces it only when strictly
		// closer; for a butterfly at (0,0) and perches (100,0), (30,40), (10,0), the best goes 0,
		// then 1 (distance 50), then 2 (distance 10). Availability is not checked during the
		// search.
		for(int b=1; b<ManagerValues.butterflyPerchesArrayLength; b++) {
			
			Vector2 bestPosition = new Vector2(ManagerValues.butterflyPerchesX[targetMemberPrev], ManagerValues.butterflyPerchesY[targetMemberPrev]);
			Vector2 checkPosition = new Vector2(ManagerValues.butterflyPerchesX[b], ManagerValues.butterflyPerchesY[b]);
			
			if(Vector2.Distance(currentPosition, checkPosition) < Vector2.Distance(currentPosition, bestPosition)) {
				targetMemberPrev = b;
			}
		}
		
		// The chosen perch is claimed so other butterflies will not pick it; one another butterfly
		// holds stays its own, and this one holds none until it flies.
		if (ManagerValues.perchAvailable[targetMemberPrev]) ManagerValues.perchAvailable[targetMemberPrev] = false;
		else targetMemberPrev = -1;
		
		// SUBSCRIPTIONS
		ManagerEvents.onPlantShaking += PlantShaking;
	}
	
	/// <summary>
	/// Adds frame time and, once past idleWait, sets idleAnimating, restarts the timer and draws
	/// the next wait from 3 to 6 s.
	/// </summary>
	void IdleAnimTrigger() {		
		idleTimer += Time.deltaTime;
		if(idleTimer > idleWait) {
			idleAnimating = true;
			idleTimer = 0;
			idleWait = Random.Range(idleWaitMin, idleWaitMax);
		}
	}
	
	/// <summary>
	/// Works like the idle trigger but starts a flight to a new perch and draws the next wait from
	/// 12 to 18 s.
	/// </summary>
	void IdleFlightTrigger() {
		flightTimer += Time.deltaTime;
		if(flightTimer > flightWait) {
			PickNewFlower();
			flying = true;
			flightTimer = 0;
			flightWait = Random.Range(flightWaitMin, flightWaitMax);
		}
	}
	
	/// <summary>
	/// Builds an exit path one screen width long that heads right when x &gt; 0 and left otherwise.
	/// Width 1000 with pathStep 100 gives 10 inner points spaced 1000/11 apart, a 12-entry array
	/// and pathTime 5 s. The whole path is tilted by -5 to +12.5 degrees, and it is mirrored in x
	/// after the rotation so that a positive angle tilts it upward for either direction.
	/// </summary>
	void GenerateDeathPath() {
		// reset timer
		pathTimer = 0;
		
		// outer path declarations
		pathLength = Screen.width;
		pointCount = (int)(pathLength/pathStep);
		pathTime = pathRate*pointCount;
		path = new Vector3[pointCount+2];
		startPosition = transform.position;
		path[0] = startPosition;
		
		// determine facing direction (used on axis-symmetrical butterfly only)
		if (transform.position.x > 0) {
			visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
			facingRight = true;
		} else {
			visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
			facingRight = false;
		}
		
		// place horisontal points
		float xPosition = pathLength/(pointCount+1);
		float rotationPosition = Random.Range(-pathRotationDeviationDown*0.5f,pathRotationDeviationUp*0.5f);
		Quaternion rotation = Quaternion.Euler(0,0,rotationPosition);
		
		// establish end point first
		path[pointCount+1] = new Vector3(pathLength,0,0);
		path[pointCount+1] = rotation*path[pointCount+1];
		if (!facingRight) {path[pointCount+1] = new Vector3(-(path[pointCount+1].x),path[pointCount+1].y,path[pointCount+1].z);}
		path[pointCount+1] = path[pointCount+1] + startPosition;
		
		// establish central axis points
		for (int i = 1; i < pointCount+1; i++) {
			float yPosition = Random.Range(-pointDeviation,pointDeviation);
			float xCurrentStep = xPosition*i;
			path[i] = new Vector3(xCurrentStep,yPosition,0);
			path[i] = rotation*path[i];
			if (!facingRight) {path[i] = new Vector3(-(path[i].x),path[i].y,path[i].z);}
			path[i] = path[i] + startPosition;
		}
		
		pathTimeVariation = Random.Range(-pathTimeVariationRange,pathTimeVariationRange);
	}
	
	/// <summary>
	/// Progress is pathTimer over the total time, so it runs from 0 to 1 across the flight. When
	/// time runs out, the butterfly lands: the flag is cleared, the idle texture is shown, and an
	/// exiting butterfly is unsubscribed and hidden.
	/// </summary>
	void FlightAnim() {
		// land when path time is over
		pathTimer += Time.deltaTime;
		if(pathTimer >= pathTime+pathTimeVariation) {
			
			pathTimer = 0;
			
			flying = false;
			startPosition = transform.position;
			
			visual.renderer.material.mainTexture = idleFrame;
			
			if(exiting) {
				ManagerEvents.onPlantShaking -= PlantShaking;
				visual.SetActive(false);
			}
		}
		else {	
			
			// interpolate path on fly
			float checkPercent = pathTimer/(pathTime+pathTimeVariation);
			// The texture is set before the frame index advances, so each frame shows the index
			// chosen on an earlier frame.
			visual.renderer.material.mainTexture = flightAnimFrames[flightAnimCurrentFrame];
		
			// flap animation
			flightAnimFrameTimer += Time.deltaTime;
			if(flightAnimFrameTimer >= flightAnimFrameLength) {
				if(flappingDown) flightAnimCurrentFrame += 1;
				else flightAnimCurrentFrame -= 1;
				flightAnimFrameTimer = 0;
			}
			
			// The frames bounce without repeating their ends. With 4 frames the sequence runs
			// 0,1,2,3; reaching 4 resets it to 2 and reverses, giving 2,1,0; reaching -1 resets it
			// to 1 and goes forward again.
			if(flappingDown) {
				if(flightAnimCurrentFrame >= flightAnimNumberFrames) {
					flightAnimCurrentFrame = flightAnimNumberFrames - 2;
					flappingDown = false;
				}
			}
			else {
				if(flightAnimCurrentFrame < 0) {
					flightAnimCurrentFrame = 1;
					flappingDown = true;
				}
			}
			
			iTween.PutOnPath(gameObject, path, checkPercent);
			
			// face left or right
			if(transform.position.x > pathPrevX) {
				if(!facingRight) {
					visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
					facingRight = true;
				}
			}
			else if(facingRight){
				visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
				facingRight = false;
			}
			
			pathPrevX = transform.position.x;
		}
	}
	
	/// <summary>
	/// With sound unmuted and PlaySound set, a giggle plays only when PlayGiggle is set and this is
	/// not the first sounded flight; otherwise the flutter plays and the first-touch flag is
	/// cleared. The flight then cancels any idle animation and heads to a new perch.
	/// </summary>
	void FlightInitializer(bool PlaySound, bool PlayGiggle = true) {
		if(PlaySound) {
			if(!ManagerValues.soundsMuted) {
				if(PlayGiggle && !isFirstTouch) {
					ManagerEvents.GiggleSound();
				}
				else {
					AudioController.Play("ButterflyFlutter");
					isFirstTouch = false;
				}
			}
		}
		
		idleAnimating = false;
		idleTimer = 0;
		
		// FLY AWAY!!
		PickNewFlower();
		flying = true;
		flightTimer = 0;
	}
	
	void PlantShaking (float PlantX, float PlantY) {
		if(mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.aPlantDied) {
			float checkDistX = Mathf.Abs(PlantX - transform.position.x);
			float checkDistY = Mathf.Abs(PlantY - transform.position.y);
			// Uses a box test rather than a circle: the plant must be within shakeRangeX
			// horizontally and within shakeRangeY vertically.
			if(checkDistX < shakeRangeX && checkDistY < shakeRangeY) {
				FlightInitializer(true, false);
			}
		}
	}
	
	void OnMouseEnter() {
		if(mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.branchSelected) {
			FlightInitializer(true, true);
		}
	}
		
	void OnMouseOver() {
		// Fires every frame while the cursor stays over the butterfly, but the !flying guard means
		// it starts only one flight per landing.
		if(mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.branchSelected) {
			FlightInitializer(true, true);
		}
	}
	
	void DeathFlightTrigger() {
		// Runs only once; it replaces any path in progress, and GenerateDeathPath resets
		// pathTimer.
		if(!exiting && ManagerValues.aPlantDied) {
			GenerateDeathPath();
			exiting = true;
			flying = true;
			flightTimer = 0;
		}
	}
	
	/// <summary>
	/// Draws random perch indices until one is free and farther than minFlightDistance from the
	/// parent connector, so it relies on such a perch existing. The free perch it picks is claimed,
	/// and the old one is released.
	/// </summary>
	void PickNewFlower() {
		
		Vector2 butterflyPoint = new Vector2(parentConnector.transform.position.x, parentConnector.transform.position.y);
		
		Vector2 targetVector;
		int targetMemberCandidates = ManagerValues.butterflyPerchesArrayLength;
		bool flowerLoop = true;
		while(flowerLoop) {

			int targetMember = Random.Range(0, targetMemberCandidates);
			if(ManagerValues.perchAvailable[targetMember]) {
				targetVector = new Vector2(ManagerValues.butterflyPerchesX[targetMember], ManagerValues.butterflyPerchesY[targetMember]);
				float distanceBtwTouchFlower = Vector2.Distance(butterflyPoint, targetVector);
				if(Mathf.Abs(distanceBtwTouchFlower) > minFlightDistance) {
					
					// get angle between butterfly and random flower
					Vector2 to = new Vector2(1, 0);
					Vector2 from = new Vector2(targetVector.x-butterflyPoint.x, targetVector.y-butterflyPoint.y);
					from.Normalize();
					
					float angle = Vector2.Angle(to, from);
					Vector3 cross = Vector3.Cross(to, from);
					
					// Vector2.Angle is unsigned, and cross.z equals the target's y offset. A
					// target above gives 360 + a, the same as a, and one below gives -a, which
					// yields a signed counter-clockwise angle. A target straight above gives 90
					// and one straight below gives -90.
					angle = angle * (-1f);
					if (cross.z>0) {angle = 360 - angle;}
					
					GenerateFlowerPath(distanceBtwTouchFlower, angle);
					// set last perch available again
					if(targetMemberPrev >= 0) {ManagerValues.perchAvailable[targetMemberPrev] = true;}
					// set new perch unavailable
					ManagerValues.perchAvailable[targetMember] = false;
					targetMemberPrev = targetMember;
					flowerLoop = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a path along Angle whose end lands exactly Distance away, with random sideways wobble
	/// only on the inner points. Distance 350 with pathStep 100 gives 3 inner points spaced 87.5
	/// apart, 5 points in all, and 2 s of flight.
	/// </summary>
	void GenerateFlowerPath(float Distance, float Angle) {
		pathLength = Distance;
		pointCount = (int)(pathLength/pathStep);
		path = new Vector3[pointCount+2];
		pathTime = (pointCount+1)*pathRate;
		startPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		path[0] = startPosition;
		float xPosition = pathLength/(pointCount+1);
		Quaternion rotation = Quaternion.Euler(0,0,Angle);
		
		// establish end point first, at specific point
		path[pointCount+1] = new Vector3(pathLength,0,0);
		path[pointCount+1] = rotation*path[pointCount+1];
		path[pointCount+1] = path[pointCount+1] + startPosition;
		
		// establish central axis points
		for (int i = 1; i < pointCount+1; i++) {
			float yPosition = Random.Range(-pointDeviation,pointDeviation);
			float xCurrentStep = xPosition*i;
			path[i] = new Vector3(xCurrentStep,yPosition,0);
			path[i] = rotation*path[i];
			path[i] = path[i] + startPosition;
		}
		
		pathTimeVariation = Random.Range(-pathTimeVariationRange,pathTimeVariationRange);
	}
	
	public void BirdFlyingBy() {
		// A silent flight, and unlike the touch paths it does not wait for mouseReady.
		if(!flying && !ManagerValues.gamePaused) {
			FlightInitializer(false, true);
		}
	}
	
}
