using UnityEngine;

/// <summary>
/// Counts stacked shadows over shadowCollision. Reaching shadowLimit kills the plant; smaller
/// changes shake it, with the change clamped to 0.15..0.5 and then divided by 0.5. A change of 0.3
/// gives a shake of 4*scale*0.6.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class PlantControl : MonoBehaviour {
	
	// =============================================================================================
	//  PUBLIC VARS:
	// =============================================================================================
	
	// -------------------------------------------------
	// ICON RELATED
	// -------------------------------------------------
	public GameObject icon;
	public GameObject iconCollision;
	
	// -------------------------------------------------
	// PLANT VISUAL
	// -------------------------------------------------
	public GameObject flower;
	
	// -------------------------------------------------
	// CAMERA AIM
	// -------------------------------------------------
	public GameObject cameraTarget;
	
	// -------------------------------------------------
	// PARTICLES
	// -------------------------------------------------
	public ParticleSystem popParticles;
	
	// -------------------------------------------------
	// PARTICLES
	// -------------------------------------------------
	public ParticleSystem mushroomParticles;
	
	// -------------------------------------------------
	// SOUND
	// -------------------------------------------------
	public AudioClip soundPop;
	
	// -------------------------------------------------
	// SHADOW RAYS COLLSION
	// -------------------------------------------------
	public Collider shadowCollision;
	
	// =============================================================================================
	//  PRIVATE VARS:
	// =============================================================================================
	
	// -------------------------------------------------
	// BOOL
	// -------------------------------------------------
	private bool popFinished;
	
	// -------------------------------------------------
	// BOOL
	// -------------------------------------------------
	private bool dead;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private int rayStep = 2;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private int shadowCounter;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float shadowAverage;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float shadowLimit;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float shadowPrev;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float popTimer;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float popRangeTotal;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float popRangeCurrent;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float popRangeStart;
	
	/// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float popRangeEnd = 2f;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float popStep;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float attachRange = 250f;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float startX;
	
	// -------------------------------------------------
	// INT/FLOAT
	// -------------------------------------------------
	private float startY;
	
	// -------------------------------------------------
	// BUTTERFLIES MOVING TOWARDS
	// -------------------------------------------------
	private float popWait = 2f;
	
	private float mushroomRange = 115f;
	
	private bool mushroomJustActivatedNearby;
	
	private float mushroomLightAddition;
	
	// =============================================================================================
	//  EVENTS:
	// =============================================================================================
	
	void OnEnable () {
		
		// CHECK SHADOWS - RECEIVED >
		ManagerEvents.onCheckShadows += Raycasting;
		
		// MUSHROOM JUST ACTIVATED - RECEIVED >
		ManagerEvents.onMushroomActivated += MushroomActivated;
	}
	
	void OnDisable () {
		
		// CHECK SHADOWS - RECEIVED >
		ManagerEvents.onCheckShadows -= Raycasting;
		
		// MUSHROOM JUST ACTIVATED - RECEIVED >
		ManagerEvents.onMushroomActivated -= MushroomActivated;
	}

	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Start () {
		
		// CACHE SHADOW LIMIT FROM FILE >
		shadowLimit = ManagerValues.shadowLimit;
		
		// 0.1 TO 2.0 > 1.9 = UP AND DOWN (2X TOTAL) >
		popRangeCurrent = popRangeStart;
		// popRangeStart is 0, so the total jitter range is 2.
		popRangeTotal = popRangeEnd - popRangeStart;
		
		// FOR SETTING BACK TO ORIGINAL X Y AFTER SHAKE >
		startX = flower.transform.position.x;
		// Pop jitter is centred on these positions, captured at Start.
		startY = flower.transform.position.y;
		
		// SCALE >
		attachRange *= ManagerValues.scaleFactor;
		mushroomRange *= ManagerValues.scaleFactor;
	}
	
	private void Update () {
		
		// A PLANT DIED >
		if (ManagerValues.aPlantDied) {
			
			// DEAD - SHRINK AND FADE ON END PATH AND TAP TO REVIVE BUTTERFLY >
			if (dead) {
				
				// POP THIS THANG >
				if (ManagerValues.popPlant && !popFinished) PopPlant();
				
			// NOT DEAD - BUT WAIT FOR CAMERA TO COME BACK DOWN >
			} else if (ManagerValues.viewingTree) {
				iconCollision.SetActive(true);
				
			// NOT DEAD BUT WAIT FOR CAMERA ZOOM OUT TO COMPLETE - AVOID ACTION ON THAT PHASE >
			} else {
				// Disabled during the zoom-out so the icon cannot be used mid-move.
				iconCollision.SetActive(false);
			}
		}
	}
	
	// =============================================================================================
	//  MY METHODS:
	// =============================================================================================
	
	private void Raycasting (float AttachX) {
		
		// MUSHROOMS DON'T EXIST ANYMORE >
		if (!mushroomJustActivatedNearby) {
		
			// HOW FAR IS THE SHADOW SOURCE >
			float distance = Mathf.Abs(this.transform.position.x - AttachX);
			
			// CLOSE ENOUGH? >
			if (distance < attachRange) {
				
				
				// MY X BOUNDS >
				float min = this.shadowCollision.bounds.min.x;
				// Scans shadowCollision's width rather than the object's own collider.
				float max = this.shadowCollision.bounds.max.x;
				
				// MY MY BOTTOM LINE Y
				float stopY = this.shadowCollision.transform.position.y;
				
				// MY X STEP >
				for (float xStep = min; xStep < max; xStep += rayStep) {
					
					// RAYCAST STUFF >
					RaycastHit hit = new RaycastHit();
					// Same column scheme as the mushroom. A hit below stopY ends the column
					// without being counted.
					Vector3 from = new Vector3(xStep, Screen.height, this.transform.position.z);
					float dist = Screen.height*2f;
					
					int layerMask = 512;
					
					// HOLD ON A TINY SECOND >
					bool on = true;
					
					// RAYCAST THIS VERTICAL >
					while (on) {
						
						// FOUND ONE? >
						if (Physics.Raycast(from, -Vector3.up, out hit, dist, layerMask)) {
							
							//set x to current position as ray will now origin attached to the hit and will migrate with it
							from = new Vector3(xStep, hit.point.y-0.1f, this.transform.position.z);
							
							// STOP LOW SHADOWS >
							if (hit.point.y < stopY) {
								on = false;
							}
							
							// NOT OUT OF BOUNDS YET >
							else shadowCounter++;
						
						// DONE >
						} else {
							
							// NO MORE HITS >
							on = false;
						}
						
						// A PLANT DIED, STOP >
						if (ManagerValues.aPlantDied) break;
					}
					
					// IF THE WHOLE THING DONE, BREAK >
					if (ManagerValues.aPlantDied) break;
				}
			
				// HOW MANY LINES WE TEST? >
				float maxTestNum = (max-min)/rayStep;
				
				// CALCULATE AVERAGE >
				shadowAverage = shadowCounter/maxTestNum;
				
				// DEATH! >
				if (shadowAverage >= shadowLimit) {

					// SEND EVENT TO RENDERERS TO FADE OUT && CONTROLLER TO DIE >
					ManagerValues.DeadPlant(cameraTarget.transform.position.x, cameraTarget.transform.position.y);
					
					// THIS GAME OBJECT WILL STILL LIVE AFTER DEATH >
					dead = true;
					
					// ACTIVATE FAIL/TUTORIAL FRIENDLY - (YELLOW ICON TERRIFIED SPRITE) > 
					icon.SendMessage("GameOver");
					
				// shadows changed, let go >
				} else if (shadowPrev != shadowAverage) {
					
					// WHERE YOU AT >
					icon.SendMessage("UpdateIcon", shadowAverage);
					
					// TELL OTHERS THE PLANT IS SHAKING >
					ManagerEvents.PlantShaking(this.transform.position.x, this.transform.position.y);
					
					// CALCULATE >
					float DIFFERENCE = shadowAverage - shadowPrev;
					
					// APPLY FILTERS TO DIFFERENCE >
					if (DIFFERENCE > 0.5f) DIFFERENCE = 0.5f;
					else if (DIFFERENCE < 0.15f) DIFFERENCE = 0.15f;
					
					// CONVERT >
					float maxDiff = DIFFERENCE/0.5f;
					
					// SHAKE THIS GUY >
					iTween.ShakePosition(flower, iTween.Hash("x", 4f*this.transform.localScale.x*maxDiff, "time", 0.75f, "loopType", "none"));
				}
				
				// THIS VALUE BECOMES THE PREVIOUS IN PREP FOR NEXT CALL >
				shadowPrev = shadowAverage;
			}
		}
		
		// FLAG TO AVOID SHADOWLIMIT BEING UPDATED >
		mushroomJustActivatedNearby = false;
	}
	
	/// <summary>
	/// In range if either collider edge is within mushroomRange of the mushroom's x.
	/// </summary>
	private void MushroomActivated (float MushroomX) {
		
		// MAX OUT SHADOW LIMIT HERE >
		float mushLeft, mushRight;
		mushLeft = Mathf.Abs(this.shadowCollision.bounds.min.x - MushroomX);
		mushRight = Mathf.Abs(this.shadowCollision.bounds.max.x - MushroomX);
		
		// IN RANGE? >
		if (mushLeft <= mushroomRange || mushRight <= mushroomRange) {
			
			// RESET SHADOW DATA >
			shadowCounter = 0;
			// Resetting shadowPrev means the next change shakes again. The flag makes exactly one
			// following Raycasting call skip, because Raycasting clears it at the end.
			shadowAverage = 0;
			shadowPrev = 0;
			
			// GET LIGHT ADDITION FROM MUSHROOM PROP >
			shadowLimit += mushroomLightAddition;
			
			// TELL ICON >
			icon.SendMessage("MushroomActivated");
			
			// NOW UPDATE THE ICON FOR ACTUAL LIMIT >
			icon.SendMessage("UpdateShadowLimit", shadowLimit);
			
			// SPARKLES > 
			mushroomParticles.Play();
			
			// FLAG TO AVOID SHADOWLIMIT BEING UPDATED >
			mushroomJustActivatedNearby = true;
		}
	}
	
	/// <summary>
	/// Runs each frame once dead. The jitter amplitude grows linearly from 0 to 2 over popWait (2
	/// s), so at 1 s it is 1. After that it pops once and sets popFinished.
	/// </summary>
	private void PopPlant () {
		
		// TUTORIAL - LET'S PUT THIS ICON OFF >
		iconCollision.SetActive(false);
		
		// POP TIMER >
		popTimer += Time.deltaTime;
		
		//time-based lerp
		if (popTimer < popWait) {
			
			// get random direction values >
			float sineX = Random.value;
			// Remapped below to -1..1 so the jitter goes both ways.
			float sineY = Random.value;
			
			// DOUBLE / DOUBLE SUBTRACT TO SORT OF ODD NUMBER >
			sineX = 2f*sineX - 1;
			sineY = 2f*sineY - 1;
			
			// USE LINEAR LERP VALUE ON RANGE >
			popRangeCurrent = ((popRangeTotal/popWait)*popTimer)*(1f);
			
			// CALCULATE POSITION >
			sineX *= popRangeCurrent;
			sineY *= popRangeCurrent;
			
			// SET POSITIONS >
			flower.transform.position = new Vector3(startX + sineX, startY + sineY, flower.transform.position.z);
		
		// time's up >
		} else {
			
			// SFX >
			if (soundPop && !ManagerValues.soundsMuted) audio.PlayOneShot(soundPop);
			
			// PARTICLES IN MY DA PLACE >
			if (popParticles) {
				// Moves only x and y, keeping the particles' own depth.
				popParticles.transform.position = new Vector3(flower.transform.position.x, flower.transform.position.y, popParticles.transform.position.z);
				popParticles.Play();
			}
			
			// FINISHED! >
			popFinished = true;
			
			// BUTTONS >
			ManagerValues.showFailButtons = true;
			
			// ICON DONE > 
			icon.SetActive(false);
			
			// PLANT SPRITE DONE >
			flower.SetActive(false);
			
			// MUSHROOM SPARKLES DONE >
			mushroomParticles.Stop();
		}
	}
}
