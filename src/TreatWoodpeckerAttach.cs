using UnityEngine;

/// <summary>
/// Woodpecker reward: pecks on hover; after a plant dies it flies a random zig-zag path out and
/// back, then is disabled.
/// </summary>
public class TreatWoodpeckerAttach : TreatAttach {
	
	public GameObject visualFlight;
	
	public Texture[] flightAnimFrames;
	public Texture[] idleAnimFrames;
	
	private AudioObject peckingClip;
	
	private float peckingAnimFPS = 62;
	private float peckingAnimFrameTimer;
	private float peckingAnimFrameLength;
	private int peckingAnimNumberFrames;
	private int peckingAnimCurrentFrame;
	private int peckingNumberCycles = 6;
	private int peckingCounterCycles;
	private bool peckingAnimating;
	private float peckingSoundTimer;
	private float peckingSoundLength = 0.075f;
	private bool peckingSoundPlaying;
	
	private float flightAnimFPS = 75;
	private float flightAnimFrameTimer;
	private float flightAnimFrameLength;
	private int flightAnimNumberFrames;
	private int flightAnimCurrentFrame;
	
	private bool flying;
	private bool flyingOut = true;
	private bool flyingRightofTree;
	
	private bool flyingPause;
	private float flyingPauseWait = 2.5f;
	private float flyingPauseTimer;
	private float flyingPauseVariation;	
	private float flyingPauseVariationRange = 1.5f;

	private float pathLength;
	private float pointDeviation;
	/// <summary>
	/// path holds pointCount + 2 entries: start, pointCount middle points, end.
	/// </summary>
	private int pointCount = 2;			//Program controlled, number of points for the iTween path, the direction the bird takes its turns. start pos, point, point, end pos = 2 points
	private float pathTimer;					
	private float pathTime = 2.5f;			
	private float pathTimeVariation;
	private float pathTimeVariationRange = 0.6f;
	private float pathRotationDeviationUp = 25;
	private float pathRotationDeviationDown = 10;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private Vector3[] path;
	
	private float doneTimer;
	private float doneWait = 0.5f;
	private bool mouseReady;
	
	private bool startPositionSet;
	private bool deathFlipped;
		
	private Vector3 visualFlightScale;
	private Vector3 visualIdleScale;
	
	public override void Start(){
		
		base.Start();
		
		//Create the clip object for the pecking sound, stop it
			peckingClip =  AudioController.Play("Woodpecker1hit");
			peckingClip.Stop();
		
		flyingPauseVariation = Random.Range(-flyingPauseVariationRange, flyingPauseVariationRange);
		
		// Flight path length equals the screen width in pixels; middle points can deviate by 20%
		// of it in y.
		pathLength = Screen.width;
		pointDeviation = pathLength * 0.2f;
		
		visualFlight.renderer.enabled = false;
		
		visualFlightScale = visualFlight.transform.localScale;
		visualIdleScale = visual.transform.localScale;
	
		// Fields read from the inspector arrays; an empty idleAnimFrames or flightAnimFrames
		// breaks indexing later.
		peckingAnimFrameLength = 1.0f / peckingAnimFPS;
		peckingAnimNumberFrames = idleAnimFrames.Length;
		
		flightAnimFrameLength = 1.0f / flightAnimFPS;
		flightAnimNumberFrames = flightAnimFrames.Length;
		
	}
	

	public override void Update () {
		
		base.Update();
		
		if(done){
			
			//Set the start position variable, so we have a fixed local start position of the bird
				if(startPositionSet == false){
					// Captured once, on the first done frame, so every path starts from where the
					// bird landed.
					startPosition = transform.position;
					startPositionSet = true;
				}
			
			//Player just unlocked a new treat, we are waiting for mouse ready, currently not mouse ready..time delay until we are ready
				if(mouseReady == false && !ManagerValues.gamePaused){
					doneTimer += Time.deltaTime;
					if(doneTimer >= doneWait){
						mouseReady = true;
					}
				}
			
			//The level is done and we're waiting for the plant die distraction to occur
				DeathFlightTrigger();
						
			//Woodpecker is listening
				if(peckingAnimating){
					PeckingAnim();
					
					peckingSoundTimer += Time.deltaTime;
					if(peckingSoundTimer >= peckingSoundLength){
						peckingSoundTimer = 0;
					}
					
				//Woodpecker has heard something and is now performing an end-of-animation-cycle sound method, stop the clip after a few
				}else if(peckingSoundPlaying){
					peckingSoundTimer += Time.deltaTime;
					if(peckingSoundTimer >= peckingSoundLength){
						peckingSoundPlaying = false;
						peckingSoundTimer = 0;
						if(peckingClip) peckingClip.Stop();
					}
				}
			
			//Woodpecker is flying around, the plant is unhealthy and will die, player has ignored the bird
				if(flying){
					visualFlight.renderer.enabled = true;
					visual.renderer.enabled = false;
					
					if(!ManagerValues.gamePaused) FlightAnim();
					
				//Woodpecker is idle, doing its thing behind the cliff, nothing special is occurring
				}else{
					visualFlight.renderer.enabled = false;
					visual.renderer.enabled = true;
				}						
		}

			
	}
	
	
	/*
	 * Path Methods
	 */
	//Called from FlightAnim, begins the generation of a path, which the flight anim will follow, once the flight wait is up
	private void GenerateRandomPath(){
		
		// E.g. pathLength 1000, pointCount 2: middle x at 333 and 667, end at 1000, before
		// rotation, flip and offset.
		path = new Vector3[pointCount + 2];
		
		//Set the first position as the start position. Add the rest of the intermediate points
			path[0] = startPosition;
			
		
		//Create the horizontal point distribution amount, so we have equally spaced points, based on the set number of points
			float pathXDistribution = pathLength / (pointCount + 1);		
			
		//Get a random rotation amount in degrees Z
			float rotateZ = Random.Range(-pathRotationDeviationDown, pathRotationDeviationUp);
			Quaternion rotation = Quaternion.Euler(0, 0, rotateZ);
		
		
		
		//The last position to-be, the end
			path[pointCount + 1] = new Vector3(pathLength, 0, 0);
			//Rotate the point
				path[pointCount + 1] = rotation * path[pointCount + 1];
					
			//Flip the path horizontally, so it extends left
				if(flyingRightofTree == false){
					path[pointCount + 1] = new Vector3(-path[pointCount + 1].x, path[pointCount + 1].y, path[pointCount + 1].z);
				}
		
			//Add the start position
				path[pointCount + 1] = path[pointCount + 1] + startPosition;
		
		//Add the intermediate points
			for(int i = 1; i < pointCount + 1; i++){
				
				//Get a random Y from the deviation amount
					float pointY = Random.Range(-pointDeviation, pointDeviation);
				
				//Figure out this point's X
					float pointX = pathXDistribution * i;
				
				//Set the point
					path[i] = new Vector3(pointX, pointY, 0);		
					//Rotate the point
						path[i] = rotation * path[i];
									
					//Flip the path horizontally, so it extends left
						if(flyingRightofTree == false){
							path[i] = new Vector3(-path[i].x, path[i].y , path[i].z);
						}
					
					//Add the start position
						path[i] = path[i] + startPosition;
					
			}
		
		
		//Set a random path time for the difference in each path	
			pathTimeVariation = Random.Range(-pathTimeVariationRange, pathTimeVariationRange);
		
	}
	
	/*
	 * Animation Methods
	 */
	//Animate the pecking animation, called from Update, which drives WoodpeckerAttach
	private void PeckingAnim(){
			
		//Add to the frame timer
			peckingAnimFrameTimer += Time.deltaTime;
			
		//Update the animation
			if(peckingAnimFrameTimer >= peckingAnimFrameLength){
				peckingAnimCurrentFrame++;
				peckingAnimFrameTimer = 0;
			}
		
		//End of animation, reset and restart if player is ogling bird
			if(peckingAnimCurrentFrame >= peckingAnimNumberFrames){
				peckingAnimCurrentFrame = 0;
				peckingAnimFrameTimer = 0;
				
				//Add to the end-cycle counter if player is not currently ogling bird
					if(!mouseIsOver){
						peckingCounterCycles++;
					}
				
				//Generated enough cycles, stop ogling bird
					if(peckingCounterCycles >= peckingNumberCycles){
						peckingCounterCycles = 0;
						peckingAnimating = false;
					}
			}
		
		//Set the new texture for this frame
			visual.renderer.material.mainTexture = idleAnimFrames[peckingAnimCurrentFrame];
	}
	
	
	//Animate the flight in or out animation, called from Update, which drives WoodpeckerAttach
	private void FlightAnim(){
		
		//Add to the path timer
			pathTimer += Time.deltaTime;
		//Flight wait has not been reached yet, wait delay, oscillation time between path flights
			if(!flyingPause){
				
				//Time elapsed for path, reset everything
					if(pathTimer >= pathTime + pathTimeVariation){				
						if(flyingOut){
							flyingPause = true;
							flyingOut = false;
							//Turn the bird off, a plant just died, no longer need this bird, plus we want him out of the scene, he would be on the cliff if we left him
								if(ManagerValues.aPlantDied){
									gameObject.SetActive(false);
								}
						}else{

							// On landing, the idle sprite faces according to path direction, with
							// the sign inverted when flipped.
							if(path[pointCount + 1].x < path[0].x){
								if(flipped){
									visual.transform.localScale = new Vector3(visualIdleScale.x, visualIdleScale.y, visualIdleScale.z);
								}else{
									visual.transform.localScale = new Vector3(-visualIdleScale.x, visualIdleScale.y, visualIdleScale.z);
								}
								
							}else{
								if(flipped){
									visual.transform.localScale = new Vector3(-visualIdleScale.x, visualIdleScale.y, visualIdleScale.z);
								}else{
									visual.transform.localScale = new Vector3(visualIdleScale.x, visualIdleScale.y, visualIdleScale.z);
								}
							}
							
							flying = false;
							flyingOut = true;
							pathTimer = 0;
						}
					
				//Still within flight timer, animate, fly the zig-zaggy path
					}else{
				
					//Scale flip the bird if we are going out towards the right or back in towards center, i.e. 'west', bird will face the way he's flying
						if((flyingOut && path[pointCount + 1].x > path[0].x) || (!flyingOut && path[pointCount + 1].x < path[0].x)){
							visualFlight.transform.localScale = new Vector3(-visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
						}else{
							visualFlight.transform.localScale = new Vector3(visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
						}	
						

					
						//Get the percentage of timer to time, change the flight time and percentage if the player has killed a plant
							float pathPercentage = pathTimer / (pathTime + pathTimeVariation);
							// Mid return, a plant death reverses direction once: the timer is
							// mirrored so the bird turns around at its current position instead of
							// jumping.
							if(!flyingOut && !deathFlipped && ManagerValues.aPlantDied){
								pathTimer = (pathTime + pathTimeVariation) - pathTimer;
								pathPercentage = pathTimer / (pathTime + pathTimeVariation);
								flyingOut = true;
								deathFlipped = true;
							}
					
						//Animate the frame
							visualFlight.renderer.material.mainTexture = flightAnimFrames[flightAnimCurrentFrame];
						
						//Add to the frame timer
							flightAnimFrameTimer += Time.deltaTime;
						
						//Update the animation
							if(flightAnimFrameTimer >= flightAnimFrameLength){
								flightAnimCurrentFrame++;
								flightAnimFrameTimer = 0;
							}
						
						//End of animation, reset
							if(flightAnimCurrentFrame >= flightAnimNumberFrames){
								flightAnimCurrentFrame = 0;
							}
						
						//Get the resulting new position from the path percentage, reverse if necessary for the fly-back
							if(!flyingOut){
								// The return trip follows the same path backward.
								pathPercentage = 1 - pathPercentage;
							}
							
							// Unlike BabiesMove, this is called directly each frame with a
							// percentage from 0 to 1.
							iTween.PutOnPath(gameObject, path, pathPercentage);

					}
			}else{
				
				flyingPauseTimer += Time.deltaTime;
			//Flying pause time elasped, get new random position along the path to go to
				if(flyingPauseTimer >= flyingPauseWait + flyingPauseVariation){
					flyingPause = false;
					flyingPauseTimer = 0;
					flyingPauseVariation = Random.Range(-flyingPauseVariationRange, flyingPauseVariationRange);
					
					GenerateRandomPath();
					// Each new path starts with a fly-in leg, so it is traversed end to start.
					flyingOut = false;
					pathTimer = 0;
				}
				
			}
		
	}
	
	
	
	/*
	* Hover Methods
	*/
	private void OnMouseEnter(){
			
		//Player has mouse over the woodpecker, the mouse is currently moving
			if(mouseReady && !peckingAnimating && !ManagerValues.gamePaused && !ManagerValues.branchSelected){
					
				peckingAnimating = true;
				
				//Player wants sound FX, this particular sound is only allowed once at a time
					if(ManagerValues.soundsMuted == false && !peckingClip){
						peckingClip =  AudioController.Play("Woodpecker1hit");
						peckingSoundPlaying = true;
					}
			}
		
	}
	
	private void OnMouseOver(){
					
		//Player just unlocked a new treat, we are waiting for mouse ready, currently mouse ready and not currently animating
			if(mouseReady && !peckingAnimating && !ManagerValues.gamePaused && !ManagerValues.branchSelected){
				
				peckingAnimating = true;
				
				//Player wants sound FX, this particular sound is only allowed once at a time
					if(ManagerValues.soundsMuted == false && !peckingClip){
						peckingClip =  AudioController.Play("Woodpecker1hit");
						peckingSoundPlaying = true;
					}
				
			}
				
	}
	
	
	
	private void DeathFlightTrigger(){
		
		//This level/tree is done/successful, not currently flying, and a plant has just died, trigger an attempted flight, i.e woodpecker is energized for some reason
			if(flying == false && ManagerValues.aPlantDied){
				DirectionRandomizer();
				GenerateRandomPath();
				
				flying = true;
			}	
	}
	
	private void DirectionRandomizer(){
		
		float randomPosition = Random.Range(0.0f, 1.0f);
		
			if(randomPosition > 0.5f){
				flyingRightofTree = true;
			}else{
				flyingRightofTree = false;
			}			
	}
	
}
