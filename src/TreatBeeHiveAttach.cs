/*
 * Animates a swarm of bee sprites around a hive entrance once the hive is attached, and reacts to
 * hovering or a passing bird by speeding the bees up and playing a buzz. Start sizes the per-bee
 * arrays from visualBees and hides the bees, and Attach shows them and picks each bee's random
 * offset from the entrance. After the base class reports done, Update runs BeesBehavior every
 * frame. The bees spread out over five seconds and then wander on two sine waves each. Once a
 * plant has died, they shrink back in and fade until the hive goes inactive. StartBees sets the
 * shared excited state, which BeesBehavior ramps up and later decays.
 */
using UnityEngine;
using System.Collections;

public class TreatBeeHiveAttach : TreatAttach {

	public GameObject[] visualBees;
	public Transform hiveEntrance;
	private AudioObject beesBuzzing;
	private float excitedTimer;
	/// <summary>
	/// Half-width of the square around this object's position in which each bee's start point is
	/// picked; Start multiplies it by scaleFactor.
	/// </summary>
	private float beeStartRange = 30.0f;
	private int beeArrayLength;
	/// <summary>
	/// Alpha shared by every bee during the fade-out; it drops by 0.1 per second from 0.5, so the
	/// fade lasts five seconds.
	/// </summary>
	private float beeAlpha = 0.5f;
	private bool beesExcited;
	private bool startedByBird;
	/// <summary>
	/// Seconds the excited phase keeps ramping speed and volume before it may decay; OnMouseOver
	/// zeroes the timer, so hovering holds the bees in this phase.
	/// </summary>
	private float excitedWait = 5.0f;
	private float buzzVolumeMax;
	private float buzzVolumePrev;
	private float buzzFadeRate = 0.1f;
	/// <summary>
	/// Per-bee amplitude of the sine wander, 40 ± 20 times scaleFactor; flightRangeMultiplier, from
	/// 0 to 1, scales it during the spread and the retreat.
	/// </summary>
	private float[] flightRange;
	private float flightRangeMultiplier;
	private float flightRangeNominal = 40f;
	private float flightRangeVariation = 20f;
	private float flightRangeChangeRate = 0.2f;
	private float[] startX;
	private float[] startY;
	/// <summary>
	/// Fraction of each bee's start offset that is added to its position, shared by all bees; at 0
	/// every bee wanders around the entrance itself.
	/// </summary>
	private float percentageToStart;
	private float[] angleX;
	private float[] angleY;
	private float[] speedX;
	private float[] speedY;
	private float speedXNominal = 3.3f;
	private float speedYNominal = 2.0f;
	private float speedVariation = 0.5f;
	/// <summary>
	/// Scales every bee's angle speed; excitement raises it toward speedMultiplierMax at 2 per
	/// second, and it falls back to 1 at 0.2 per second, so going from 3 to 1 takes ten seconds.
	/// </summary>
	private float speedMultiplier = 1.0f;
	private float speedMultiplierMax = 3.0f;
	private float[] radiansX;
	private float[] radiansY;
	private float sin;
	private float radians;
	private float inOutSpeed = 10.0f;
	private bool moveIn;
	/// <summary>
	/// Set once the bees have fully retreated; from then on Update no longer runs BeesBehavior.
	/// </summary>
	private bool inactive;
	/// <summary>
	/// True from the start so the bees spread out first; while it holds, moveIn has no effect,
	/// because BeesBehavior checks moveOut first.
	/// </summary>
	private bool moveOut = true;
	private float doneWait = 0.5f;
	private float doneTimer;
	/// <summary>
	/// Becomes true doneWait seconds after the hive is done; hovering and BirdFlyingBy do nothing
	/// before that.
	/// </summary>
	private bool mouseReady;

	// Use this for initialization
	public override void Start () {
		base.Start ();

		beeArrayLength = visualBees.Length;

		flightRange = new float[beeArrayLength];
		startX = new float[beeArrayLength];
		startY = new float[beeArrayLength];
		angleX = new float[beeArrayLength];
		angleY = new float[beeArrayLength];
		speedX = new float[beeArrayLength];
		speedY = new float[beeArrayLength];
		radiansX = new float[beeArrayLength];
		radiansY = new float[beeArrayLength];

		beeStartRange *= scaleFactor;
		inOutSpeed *= scaleFactor;

		for (int u = 0; u < beeArrayLength; u++) {
			// With int arguments, Random.Range returns an integer from -90 to 89, which gives each
			// bee its own starting phase on each axis; sinRadians wraps any angle.
			angleX[u] = Random.Range(-90, 90);
			angleY[u] = Random.Range(-90, 90);
			speedX[u] = speedXNominal + Random.Range(0f, speedVariation);
			speedY[u] = speedYNominal + Random.Range(0f, speedVariation);
			flightRange[u] = (flightRangeNominal + Random.Range(-flightRangeVariation, flightRangeVariation)) * scaleFactor;
			// Each bee starts invisible, with alpha 0 and its renderer off, until Attach.
			Color beeColor = visualBees[u].renderer.material.GetColor("_TintColor");
			beeColor.a = 0f;
			visualBees[u].renderer.material.SetColor("_TintColor", beeColor);
			visualBees[u].renderer.enabled = false;
		}
	}

	//override FlipManually to flip x of the hiveEntrance Transform
	public override void FlipManually() {
		// Mirroring the entrance's local x keeps the bees circling the hive's opening after the
		// sprite is flipped.
		base.FlipManually();
		//now flip the hive posiition variable
		hiveEntrance.transform.localPosition = new Vector3(-hiveEntrance.transform.localPosition.x, hiveEntrance.transform.localPosition.y, hiveEntrance.transform.localPosition.z);
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();

		SoundControls();		

		if (done && !inactive && !ManagerValues.gamePaused) {
			if (!mouseReady && !ManagerValues.gamePaused) {
				doneTimer += Time.deltaTime;
				if (doneTimer >= doneWait) {
					mouseReady = true;
				}
			}

			BeesBehavior();

			// A dead plant only requests the retreat; the retreat starts after the spread-out
			// phase has finished.
			if (ManagerValues.aPlantDied) {
				moveIn = true;
			}
		}
	}

	/// <summary>
	/// Keeps the buzz in step with the game: it pauses and resumes with gamePaused, and it stops
	/// when sounds are muted or the volume has faded below 0.05.
	/// </summary>
	void SoundControls() {
		if (beesBuzzing) {
			bool buzzPaused = beesBuzzing.IsPaused(true);

			if (!buzzPaused && ManagerValues.gamePaused) {
				beesBuzzing.Pause();
			}

			if (buzzPaused && !ManagerValues.gamePaused) {
				beesBuzzing.Unpause();
			}

			bool buzzPlaying = beesBuzzing.IsPlaying();

			if (buzzPlaying) {
				if (ManagerValues.soundsMuted || beesBuzzing.volume < 0.05) {
					beesBuzzing.Stop();
				}
			}
		} else if (beesExcited && excitedTimer < excitedWait && !ManagerValues.soundsMuted) {
			// Reached only when there is no audio object: an excited swarm that is still inside
			// its ramp phase starts buzzing.
			beesBuzzing = AudioController.Play("BeesBuzzing");
		}
	}
	
	public override void SetGroupAlpha(float AlphaLevel) {
		alphaLevel = AlphaLevel;
		
		//disabling for long levels
		//when groups get to the end of these levels, spriteContainer will be null, visual will be empty, and everything messes up
		//trees go away from vanishing audio and trees don't finish growing
		if (!ManagerValues.treeFinished) {
			// Only the hive's visual and outline follow the group alpha; the bees' alpha is set by
			// Attach and BeesBehavior.
			Color visualColor = visual.renderer.material.GetColor("_TintColor");
			visualColor.a = AlphaLevel;
			visual.renderer.material.SetColor("_TintColor", visualColor);
			Color outlineColor = outline.renderer.material.GetColor("_TintColor");
			outlineColor.a = AlphaLevel;
			outline.renderer.material.SetColor("_TintColor", outlineColor);
		}
	}
	
	//attaches the bee to the tree
	public override void Attach() {
		for (int u = 0; u < beeArrayLength; u++) {
			visualBees[u].renderer.enabled = true;
			// The offset is measured from the hive entrance: a random point within beeStartRange
			// of this object's position, minus the entrance position, which BeesBehavior adds
			// back.
			startX[u] = transform.position.x + Random.Range(-beeStartRange, beeStartRange) - hiveEntrance.transform.position.x;
			startY[u] = transform.position.y + Random.Range(-beeStartRange, beeStartRange) - hiveEntrance.transform.position.y;
			Color beeColor = visualBees[u].renderer.material.GetColor("_TintColor");
			// Bees show at 0.6 alpha; the later fade-out writes beeAlpha instead of this value.
			beeColor.a = 0.6f;
			visualBees[u].renderer.material.SetColor("_TintColor", beeColor);
		}

		base.Attach();
	}

	private void OnMouseEnter() {
		//bees buzz when you mouse over them
		if (mouseReady && !beesExcited && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected) {
			StartBees();
		}
	}

	/// <summary>
	/// Unity runs this coroutine on every frame the pointer is over the collider. Each run zeroes
	/// excitedTimer, so the bees keep ramping while they are hovered. Each run also sets
	/// mouseIsOver and clears it again 0.2 seconds later.
	/// </summary>
	IEnumerator OnMouseOver() {
		excitedTimer = 0f;
		if (mouseReady) {
			mouseIsOver = true;
			
			//bees buzz when you mouse over them
			if (mouseReady && !beesExcited && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected) {
				StartBees();
			}
		}
		
		yield return new WaitForSeconds (0.2f);
		mouseIsOver = false;
	}

	void BeesBehavior() {
		for (int u = 0; u < beeArrayLength; u++) {
			// The shared steps and timers advance once per frame, on the first bee, whatever the
			// number of bees.
			float sharedDeltaTime = (u == 0) ? Time.deltaTime : 0f;
			//bees move out of the hive
			if (moveOut) {
				// The range and the start fraction both grow at 0.2 per second, so the spread
				// lasts five seconds.
				flightRangeMultiplier += flightRangeChangeRate * sharedDeltaTime;
				if (flightRangeMultiplier >= 1.0f) {
					flightRangeMultiplier = 1.0f;
					moveOut = false;
				}	
				// Bees drift from the hive toward their random start offsets as this goes from 0
				// to 1, together with the range.
				percentageToStart += 0.2f * sharedDeltaTime;
				if (percentageToStart > 1) {
					percentageToStart = 1;
				}
			} //bees move back into the hive and dissappear
			else if (moveIn) {
				flightRangeMultiplier -= flightRangeChangeRate * sharedDeltaTime;
				// When the range reaches zero, every bee is hidden and inactive stops further
				// updates, even if the fade has not finished.
				if (flightRangeMultiplier <= 0.0f) {
					//now do the stuff
					flightRangeMultiplier = 0.0f;
					moveIn = false;
					inactive = true;
					for (int i = 0; i < beeArrayLength; i++) {
						visualBees[i].renderer.enabled = false;
					}
				}	
				percentageToStart -= 0.2f * sharedDeltaTime;
				if (percentageToStart < 0) {
					percentageToStart = 0;
				}

				//fade out bees
				if (visualBees[u].renderer.enabled) {
					Color beeColor = visualBees[u].renderer.material.GetColor("_TintColor");
					// beeAlpha is shared by all bees, so they fade together.
					beeAlpha -= 1.0f * 0.1f * sharedDeltaTime;
					// Once the shared alpha reaches zero, this bee and every later bee in the loop
					// is hidden in the same frame.
					if (beeAlpha <= 0) {
						visualBees[u].renderer.enabled = false;
					} else {
						beeColor.a = beeAlpha;
						visualBees[u].renderer.material.SetColor("_TintColor", beeColor);
					}
				}
			}

			//excited animation
			if (beesExcited) {
				excitedTimer += sharedDeltaTime;
				// For the first excitedWait seconds, the volume rises by 0.2 per second toward the
				// level recorded in StartBees and the speed rises toward its cap; after that, both
				// decay, but only while the pointer is not over the hive.
				if (excitedTimer < excitedWait){
					if (beesBuzzing && beesBuzzing.volume < buzzVolumeMax) {
						beesBuzzing.volume += 2.0f * buzzFadeRate * sharedDeltaTime;
					}
					if (speedMultiplier < speedMultiplierMax) {
						speedMultiplier += 2.0f * sharedDeltaTime;
					}
				} else if (!mouseIsOver && speedMultiplier > 1) {
					if (beesBuzzing) {
						beesBuzzing.volume -= buzzFadeRate * sharedDeltaTime;
						if (beesBuzzing.volume < 0) {
							beesBuzzing.volume = 0;
						} 
					}
					speedMultiplier -= 0.2f * sharedDeltaTime;
					// When the speed reaches 1, the excitement ends and the buzz stops, so
					// hovering or a bird can start it again.
					if (speedMultiplier <= 1) {
						speedMultiplier = 1;
						excitedTimer = 0f;
						beesExcited = false;
						if (beesBuzzing) {
							beesBuzzing.Stop();
						}
					}
				}
			} 

			// Position is the entrance, plus the scaled start offset, plus the sine of each angle
			// times the range: two independent waves on x and y that trace a wandering loop.
			radiansX[u] = sinRadians(angleX[u]);
			radiansY[u] = sinRadians(angleY[u]);
			visualBees[u].transform.position = new Vector3(hiveEntrance.transform.position.x + startX[u] * percentageToStart + radiansX[u] * (flightRange[u] * flightRangeMultiplier), hiveEntrance.transform.position.y + startY[u] * percentageToStart + radiansY[u] * (flightRange[u] * flightRangeMultiplier), visualBees[u].transform.position.z);
			// Unlike the shared steps, the angles use Time.deltaTime for every bee; at 3.3 radians
			// per second and multiplier 1, one x cycle takes about 1.9 seconds.
			angleX[u] += speedX[u] * speedMultiplier * Time.deltaTime;
			angleY[u] += speedY[u] * speedMultiplier * Time.deltaTime;
		}
	}

	/// <summary>
	/// Wraps the angle into -π to π, then approximates the sine with a parabola plus a 0.225
	/// correction. For π/6: 4/π·0.524 − 4/π²·0.274 ≈ 0.556, and then 0.225·(0.556² − 0.556) + 0.556
	/// ≈ 0.500. The sin &lt; 0 branches use −sin², so the correction keeps the sign. The fields sin
	/// and radians serve as scratch space.
	/// </summary>
	private float sinRadians (float Radians) {
		sin = 0;
		radians = Radians;
		
		while (radians < -Mathf.PI) {
			radians += 2f * Mathf.PI;
		}
		while (radians > Mathf.PI) {
			radians = radians - 2f * Mathf.PI;
		}
		
		if (radians < 0) {
			sin = 4.0f / Mathf.PI * radians + 4.0f / (Mathf.PI * Mathf.PI) * radians * radians;
			if (sin < 0){
				sin = 0.225f * (sin *-sin - sin) + sin;	
			} else {
				sin = 0.225f * (sin * sin - sin) + sin;	
			}
		} else {
			sin = 4.0f / Mathf.PI * radians - 4.0f / (Mathf.PI * Mathf.PI) * radians * radians;
			if (sin < 0){
				sin = 0.225f * (sin *-sin - sin) + sin;	
			} else {
				sin = 0.225f * (sin * sin - sin) + sin;	
			}
		}
		return sin;
	}

	/// <summary>
	/// Restarts the excited phase. Unless SkipSound is set or sounds are muted, it plays the buzz
	/// and records its starting volume as the ceiling for the ramp in BeesBehavior.
	/// </summary>
	void StartBees(bool SkipSound = false) {
		excitedTimer = 0f;
		beesExcited = true;
		if (!SkipSound && !ManagerValues.soundsMuted) {
			beesBuzzing = AudioController.Play("BeesBuzzing");
			buzzVolumeMax = beesBuzzing.volume;
		}
	}

	/// <summary>
	/// Called through SendMessage by TreatBirdAttach.OnTriggerEnter when a flying bird meets a
	/// collider tagged Nest, Butterfly or BeeHive; unlike hovering, it ignores branchSelected.
	/// </summary>
	public void BirdFlyingBy() {
		if (mouseReady && !beesExcited && !ManagerValues.gamePaused && !ManagerValues.aPlantDied) {
			StartBees();
		}
	}
}
