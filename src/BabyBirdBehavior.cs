/*
 * Animates the bird by swapping between two materials at random intervals while chirping, and by
 * bobbing along local z through chained iTween moves. StartChirping lets Update launch
 * SwitchMouth, which blocks further launches until its wait ends. StartBobbing drives a BobDown,
 * BobUp, BobCheck loop that repeats until StopBobbing, then snaps back to the starting z.
 */
using UnityEngine;
using System.Collections;

public class BabyBirdBehavior : MonoBehaviour {
	
	public Material matClosed, matOpen;
	private float bobTime;
	private float bobDistance = 5.5F;
	private float timeChirpMin = 0.25F;
	private float timeChirpMax = 0.3F;
	private float timeBobMin = 0.3F;
	private float timeBobMax = 0.4F;
	
	private bool isBobbing;
	private bool isChirping;
	
	private bool changeNow;
	private bool useOpen = false;
	
	private float startZ = 0;
	
	void Start () {
		startZ = transform.localPosition.z;	
	}
	
	void Update () {
		if(isChirping){
			if(changeNow){
				StartCoroutine("SwitchMouth");	
			}
		}
	}
	
	
	IEnumerator SwitchMouth(){
		
		float time = Random.Range(timeChirpMin, timeChirpMax);
		
		// Cleared before the wait so Update does not start another coroutine every frame; it flips
		// back only after the 0.25 to 0.3 second pause.
		changeNow = false;
		
		useOpen = !useOpen;
		
		if(useOpen){
			renderer.material = matOpen;	
		}else{
			renderer.material = matClosed;	
		}
		
		yield return new WaitForSeconds(time);
		
		changeNow = true;
	
	}
	
	
	public void StartChirping(){
		isChirping = true;
		changeNow = true;
	}
	
	public void StopChirping(){
		renderer.material = matOpen;
		isChirping = false;
		changeNow = false;
	}
	
	
	public void Bobbing(){		
		if(!ManagerValues.gamePaused) BobDown();
	}
	
	
	void BobDown(){
		iTween.MoveBy(gameObject, iTween.Hash("z", -bobDistance, "time", bobTime, "easetype", "EaseInOutQuad", 
			"onComplete", "BobUp", "onCompleteTarget", gameObject));
	}
	
	void BobUp(){
		iTween.MoveBy(gameObject, iTween.Hash("z", bobDistance, "time", bobTime, "easetype", "EaseInOutQuad", 
			"oncomplete", "BobCheck",  "onCompleteTarget", gameObject));
	}
	
	void BobCheck(){
		if(isBobbing){
			Bobbing();
		}else{
			// Restores only the starting z; x and y are set to zero.
			transform.localPosition = new Vector3(0,0,startZ);	
		}
	}
	
	public void StartBobbing(){
		isBobbing = true;
		// Chosen once per start, so both halves of every bob cycle share the same duration.
		bobTime = Random.Range(timeBobMin, timeBobMax);
		Bobbing();
	}
	
	public void StopBobbing(){
		isBobbing = false;
	}
}
