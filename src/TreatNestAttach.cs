using UnityEngine;
using System.Collections;

/// <summary>
/// Nest reward whose three baby birds pop up, chirp and bob on hover or when a bird flies by, then
/// sink back after chirpingWait seconds.
/// </summary>
public class TreatNestAttach : TreatAttach {
	
	public GameObject holderBabyCenter;
	public GameObject holderBabyLeft;
	public GameObject holderBabyRight;
	public GameObject visualBabyCenter;
	public GameObject visualBabyLeft;
	public GameObject visualBabyRight;
	public GameObject visualBack;
	
	private AudioObject chirpingSound;
	
	/// <summary>
	/// Up positions are local x/y only; their z is replaced in Attach with each holder's own depth.
	/// </summary>
	private Vector3 upPositionBabyCenter = new Vector3(0, 31.9f, 1);
	private Vector3 upPositionBabyLeft = new Vector3(-21.3f, 28.6f, 1);
	private Vector3 upPositionBabyRight = new Vector3(21.6f, 30.5f, 1);
	private Vector3 downPositionBabyCenter;
	private Vector3 downPositionBabyLeft;
	private Vector3 downPositionBabyRight;
	/// <summary>
	/// Scale each baby reaches at the top of the pop-up; the start scale read in Start is the other
	/// end.
	/// </summary>
	private Vector3 upScaleBabyCenter = new Vector3(1.23f, 1.23f, 1.23f);
	private Vector3 upScaleBabyLeft = new Vector3(1.16f, 1.16f, 1.16f);
	private Vector3 upScaleBabyRight = new Vector3(1.19f, 1.19f, 1.19f);
	private Vector3 downScaleBabyCenter;
	private Vector3 downScaleBabyLeft;
	private Vector3 downScaleBabyRight;
	private Vector3 deltaPositionBabyCenter;
	private Vector3 deltaPositionBabyLeft;
	private Vector3 deltaPositionBabyRight;
	private Vector3 deltaScaleBabyCenter;
	private Vector3 deltaScaleBabyLeft;
	private Vector3 deltaScaleBabyRight;
	
	private float chirpingTimer = 0;
	private float babiesTravelDistance = 20;
	private float babiesTravelTimeUp = 0.23f;
	private float babiesTravelTimeDown = 0.4f;
	private float chirpingWait = 4.0f;
	private float mouseWait = 0.5f;
		
	private bool babiesAnimating;
	private bool moving;
	private bool audioClipPlaying;
		
	private float mouseTimer;
	private bool mouseReady;
	private bool ignoreMouseOver;
	
	
	public override void Start(){
		
		// Runs first so TreatAttach fields such as scaleFactor are set before babiesTravelDistance
		// is scaled.
		base.Start();
				
		//Set up the travel distance and travel time for how high and how fast the baby birds in each nest should pop-up based on device resolution
			babiesTravelDistance *= scaleFactor;
		
		//Hide the baby birds from view at start until they are needed
			visualBabyCenter.renderer.enabled = false;
			visualBabyLeft.renderer.enabled = false;
			visualBabyRight.renderer.enabled = false;
		
		//Store the start scale of each baby, so we have it for reference for when we scale them up/down later
			downScaleBabyCenter = new Vector3(holderBabyCenter.transform.localScale.x, holderBabyCenter.transform.localScale.y, holderBabyCenter.transform.localScale.z);
			downScaleBabyLeft = new Vector3(holderBabyLeft.transform.localScale.x, holderBabyLeft.transform.localScale.y, holderBabyLeft.transform.localScale.z);
			downScaleBabyRight = new Vector3(holderBabyRight.transform.localScale.x, holderBabyRight.transform.localScale.y, holderBabyRight.transform.localScale.z);
		
		//Calculate the delta scale of the baby birds as they scale up/down
			deltaScaleBabyCenter = new Vector3(upScaleBabyCenter.x - downScaleBabyCenter.x, upScaleBabyCenter.y - downScaleBabyCenter.y, upScaleBabyCenter.x - downScaleBabyCenter.z);
			deltaScaleBabyLeft = new Vector3(upScaleBabyLeft.x - downScaleBabyLeft.x, upScaleBabyLeft.y - downScaleBabyLeft.y, upScaleBabyLeft.x - downScaleBabyLeft.z);
			deltaScaleBabyRight = new Vector3(upScaleBabyRight.x - downScaleBabyRight.x, upScaleBabyRight.y - downScaleBabyRight.y, upScaleBabyRight.x - downScaleBabyRight.z);
		
	}
	
	//Overridden to not have scale flipping on this treat
	public override void FlipManually(){}

	
	/// <summary>
	/// All hover and chirp handling waits for done, so nothing animates before the treat has
	/// landed.
	/// </summary>
	public override void Update () {
		
		base.Update();
						
		if(done){
			
			if(!ManagerValues.gamePaused){
				
				// chirpingSound stays null until the first chirp, so every access to it is
				// guarded.
				if(chirpingSound){
					if(chirpingSound.IsPlaying() == false){
						chirpingSound.Unpause();
					}
				}
			
				//Player just unlocked a new treat, we are waiting for mouse ready, currently not mouse ready..time delay until we are ready
					if(mouseReady == false){
						mouseTimer += Time.deltaTime;
						if(mouseTimer >= mouseWait){
							mouseReady = true;
						}
					}
				
				//If the babies are animating, callback the chirping animation method
					if(babiesAnimating){
						ChirpingAnim();
					}
				
			//Game is paused
			}else{
				
				if(chirpingSound){
					if(chirpingSound.IsPlaying() == true){
						chirpingSound.Pause();
					}
				}
				
			}
			
						
			//Runtime audio updates
				if(chirpingSound){
					// Applied every frame so a mute toggle takes effect on a clip that is already
					// playing.
					if(ManagerValues.soundsMuted){
						chirpingSound.volume = 0;
					}else{
						chirpingSound.volume = 0.9f;
					}
				}
		}
			
	}
	
	
	public override void SetGroupAlpha(float AlphaLevel){
		
		alphaLevel = AlphaLevel;
		
		//Set the nest+babies alpha to the set value, but only if the tree/level is not finished and this script is responsible for the visual/outline alphas
			if(ManagerValues.treeFinished == false){
				Color tempColor = visual.renderer.material.GetColor("_TintColor");
				tempColor.a = AlphaLevel;
				visual.renderer.material.SetColor("_TintColor", tempColor);
			
				tempColor = visualBabyCenter.renderer.material.GetColor("_TintColor");
				tempColor.a = AlphaLevel;
				visualBabyCenter.renderer.material.SetColor("_TintColor", tempColor);
			
				tempColor = visualBabyLeft.renderer.material.GetColor("_TintColor");
				tempColor.a = AlphaLevel;
				visualBabyLeft.renderer.material.SetColor("_TintColor", tempColor);
				
				tempColor = visualBabyRight.renderer.material.GetColor("_TintColor");
				tempColor.a = AlphaLevel;
				visualBabyRight.renderer.material.SetColor("_TintColor", tempColor);
				
				tempColor = visualBack.renderer.material.GetColor("_TintColor");
				tempColor.a = AlphaLevel;
				visualBack.renderer.material.SetColor("_TintColor", tempColor);				
				
				tempColor = outline.renderer.material.GetColor("_TintColor");
				tempColor.a = AlphaLevel;
				outline.renderer.material.SetColor("_TintColor", tempColor);			
			}			
	}
	
	
	/// <summary>
	/// Down positions are captured here rather than in Start, so they reflect where the holders sit
	/// at attach time.
	/// </summary>
	public override void Attach(){
				
		//Enable the baby birds for display again
			visualBabyCenter.renderer.enabled = true;
			visualBabyLeft.renderer.enabled = true;
			visualBabyRight.renderer.enabled = true;
		
		//Clone and store the position of each baby bird in their nests, which will be their down position
			downPositionBabyCenter = new Vector3(holderBabyCenter.transform.localPosition.x, holderBabyCenter.transform.localPosition.y, holderBabyCenter.transform.localPosition.z);
			downPositionBabyLeft = new Vector3(holderBabyLeft.transform.localPosition.x, holderBabyLeft.transform.localPosition.y, holderBabyLeft.transform.localPosition.z);
			downPositionBabyRight = new Vector3(holderBabyRight.transform.localPosition.x, holderBabyRight.transform.localPosition.y, holderBabyRight.transform.localPosition.z);

		//Calculate the up position of each baby bird based on their down depth, plus the set up distance	
			upPositionBabyCenter = new Vector3(upPositionBabyCenter.x, upPositionBabyCenter.y, holderBabyCenter.transform.localPosition.z);			
			upPositionBabyLeft = new Vector3(upPositionBabyLeft.x, upPositionBabyLeft.y, holderBabyLeft.transform.localPosition.z);
			upPositionBabyRight = new Vector3(upPositionBabyRight.x, upPositionBabyRight.y, holderBabyRight.transform.localPosition.z);
		
		//Calculate the delta y travel position for each bird nest
			deltaPositionBabyCenter = new Vector3(upPositionBabyCenter.x - downPositionBabyCenter.x, upPositionBabyCenter.y - downPositionBabyCenter.y, upPositionBabyCenter.z - downPositionBabyCenter.z);
			deltaPositionBabyLeft = new Vector3(upPositionBabyLeft.x - downPositionBabyLeft.x, upPositionBabyLeft.y - downPositionBabyLeft.y, upPositionBabyLeft.z - downPositionBabyLeft.z);
			deltaPositionBabyRight = new Vector3(upPositionBabyRight.x - downPositionBabyRight.x, upPositionBabyRight.y - downPositionBabyRight.y, upPositionBabyRight.z - downPositionBabyRight.z);
			
		// Base Attach runs last, after every position and delta it could depend on is ready.
		base.Attach();
	}
	

	/// <summary>
	/// Timeline with chirpingWait 4: birds stay up until 3 s, sink between 3 and 4 s, and reset
	/// after 4 s.
	/// </summary>
	private void ChirpingAnim(){
		
		//Add time passed if everything conditions are met
			if(mouseIsOver == false){
				chirpingTimer += Time.deltaTime;
			}else if(chirpingTimer < chirpingWait - 2){
				chirpingTimer += Time.deltaTime;
			}else if(ignoreMouseOver == false){
				//The mouse is over the tree nest, the state is chirping/popup, so we need to set the time to where it is not in a state to change
				//In other words, too close to the chirping wait amount, this way the birds will reset to the nest perfectly without staying up
					chirpingTimer = chirpingWait - 2;
			}
	
	
		//Birds have exceed their popup time, they will stay up, so mouse over doesn't yank them down
			if(chirpingTimer < chirpingWait && chirpingTimer > (chirpingWait - 1.0f)){
					// From here hovering no longer clamps the timer, so the sink cannot be halted
					// midway.
					ignoreMouseOver = true;
				
				// moving stops the down tween being restarted each frame and blocks OnMouseOver
				// from starting a new pop-up.
				if(!moving){
					moving = true;
					BabiesStopBobbing();
					iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", babiesTravelTimeDown, "easeType", "linear", "onupdate", "BabiesMove"));
				}
								
				
		//Done waiting/screwing around, reset all the values for a new go round if the mouse mouses over
			}else if(chirpingTimer > chirpingWait){
									
				moving = false;
				ignoreMouseOver = false;
								
				BabiesChirping(false);
				
				babiesAnimating = false;			
				chirpingTimer = 0;
				
				audioClipPlaying = false;
				
				// Snapping to the stored down positions removes any drift left by the tweens;
				// scale is not reset here.
				holderBabyCenter.transform.localPosition = downPositionBabyCenter;
				holderBabyLeft.transform.localPosition = downPositionBabyLeft;
				holderBabyRight.transform.localPosition = downPositionBabyRight;
				
			}
	}

	
	private void OnMouseEnter(){
		
		//Player has mouse over a tree nest, and the mouse is actual moving
			BabyContact();
	}
	
	/// <summary>
	/// Runs as a coroutine each hovered frame; mouseIsOver stays true for 0.2 s after each call,
	/// bridging gaps between frames.
	/// </summary>
	private IEnumerator OnMouseOver(){		
				
		if(mouseReady && !moving){
			mouseIsOver = true;
			
			//Player has mouse over a tree nest, no special events are occurring, and it's the first time it's been moused over since it's been initiated
				if(babiesAnimating == false && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected){
					
					babiesAnimating = true;
					mouseIsOver = true;
					
					BabiesChirping(true);
					
					chirpingTimer = 0;
					
					moving = true;
					// BabiesStartBobbing on completion clears moving, so a new pop-up cannot begin
					// mid-tween.
					iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", babiesTravelTimeUp, "easeType", "easeOutQuad", "onupdate", "BabiesMove", "oncomplete", "BabiesStartBobbing"));
					
					// Only one chirp clip is started while chirpingSound holds a live object; when
					// muted, none is created.
					if(audioClipPlaying == false && !chirpingSound && !ManagerValues.soundsMuted){
						chirpingSound = AudioController.Play("BabiesChirping");
						audioClipPlaying = true;
					}
				}
				
			//the mouse is no longer over the nest
			yield return new WaitForSeconds(0.2f);
			mouseIsOver = false;
			
		}else{
			mouseIsOver = false;
		}

	}
	
	
	
	/// <summary>
	/// percentage 0 is the nest pose and 1 the up pose, e.g. 0.5 puts each bird halfway along its
	/// delta. z stays at the down depth.
	/// </summary>
	private void BabiesMove(float percentage){
		holderBabyCenter.transform.localPosition = new Vector3(downPositionBabyCenter.x + deltaPositionBabyCenter.x * percentage, downPositionBabyCenter.y + deltaPositionBabyCenter.y * percentage, downPositionBabyCenter.z);
		holderBabyCenter.transform.localScale = new Vector3(downScaleBabyCenter.x + deltaScaleBabyCenter.x * percentage, downScaleBabyCenter.y + deltaScaleBabyCenter.y * percentage, downScaleBabyCenter.z + deltaScaleBabyCenter.z * percentage);
		holderBabyLeft.transform.localPosition = new Vector3(downPositionBabyLeft.x + deltaPositionBabyLeft.x * percentage, downPositionBabyLeft.y + deltaPositionBabyLeft.y * percentage, downPositionBabyLeft.z);
		holderBabyLeft.transform.localScale = new Vector3(downScaleBabyLeft.x + deltaScaleBabyLeft.x * percentage, downScaleBabyLeft.y + deltaScaleBabyLeft.y * percentage, downScaleBabyLeft.z + deltaScaleBabyLeft.z * percentage);
		holderBabyRight.transform.localPosition = new Vector3(downPositionBabyRight.x + deltaPositionBabyRight.x * percentage, downPositionBabyRight.y + deltaPositionBabyRight.y * percentage, downPositionBabyRight.z);
		holderBabyRight.transform.localScale = new Vector3(downScaleBabyRight.x + deltaScaleBabyRight.x * percentage, downScaleBabyRight.y + deltaScaleBabyRight.y * percentage, downScaleBabyRight.z + deltaScaleBabyRight.z * percentage);
	}
		
	private void BabiesChirping(bool startChirping){
		
		if(startChirping){
			visualBabyCenter.SendMessage("StartChirping");
			visualBabyLeft.SendMessage("StartChirping");
			visualBabyRight.SendMessage("StartChirping");
		}else{
			visualBabyCenter.SendMessage("StopChirping");
			visualBabyLeft.SendMessage("StopChirping");
			visualBabyRight.SendMessage("StopChirping");
		}
		
	}

	private void BabiesStartBobbing(){
		
		moving = false;
		visualBabyCenter.SendMessage("StartBobbing");
		visualBabyLeft.SendMessage("StartBobbing");
		visualBabyRight.SendMessage("StartBobbing");
		
	}
	
	private void BabiesStopBobbing(){
		if(chirpingSound) chirpingSound.Stop();
		visualBabyCenter.SendMessage("StopBobbing");
		visualBabyLeft.SendMessage("StopBobbing");
		visualBabyRight.SendMessage("StopBobbing");
		
	}
	
	
	/// <summary>
	/// Shared by mouse entry and bird fly-by; it ignores mouseIsOver and moving, and unlike
	/// OnMouseOver does not set moving.
	/// </summary>
	private void BabyContact(){
		
		//Player has contact with a baby bird, either touching nest or has just flown-by
			if(mouseReady && babiesAnimating == false && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected){
				babiesAnimating = true;
				
				BabiesChirping(true);
				
				chirpingTimer = 0;
				
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", babiesTravelTimeUp, "easeType", "easeOutQuad", "onupdate", "BabiesMove", "oncomplete", "BabiesStartBobbing"));
				
				if(!chirpingSound && !ManagerValues.soundsMuted){
					chirpingSound = AudioController.Play("BabiesChirping");
					audioClipPlaying = true;
				}
			}		
	}
	
	public void BirdFlyingBy(){
		BabyContact();
	}
	
}
