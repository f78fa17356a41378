using UnityEngine;

public class PetalsTrigger : MonoBehaviour {
	
	public GameObject petal;
	private float timer;
	private float startWait;
	private bool releasePetals 	= false;
	private float scaleFactor;
	private float scaleFactorInverse;
	private Vector3 scaleVector;
	private Vector3 startPosition;
	
	private float originalScreenHeight = 600;
	
	private void Start(){
								
		//Get the current scale factor
			scaleFactor = Screen.height/originalScreenHeight;
			scaleFactorInverse = originalScreenHeight/Screen.height;
			scaleVector = new Vector3(scaleFactorInverse,scaleFactorInverse,scaleFactorInverse);
	}
	
	private void Update () {
		
		if(releasePetals && !ManagerValues.aPlantDied){
				
			timer += Time.deltaTime;
			if(timer >= startWait){
				
				//To convert original object coordinates to the 600px height which this methods startPosition is normalized to 
					GameObject newPetal = Instantiate(petal, new Vector3(startPosition.x, startPosition.y, -200), Quaternion.identity) as GameObject;
					// Dividing by treeFlowerVisualScale undoes the flower visual's scaling on each
					// new petal.
					newPetal.transform.localScale = new Vector3(newPetal.transform.localScale.x / ManagerValues.treeFlowerVisualScale, newPetal.transform.localScale.y / ManagerValues.treeFlowerVisualScale, newPetal.transform.localScale.z / ManagerValues.treeFlowerVisualScale);
					timer = 0;
					// After the first petal, later petals follow every 30 to 60 s; the first waits
					// 10 to 30 s.
					startWait = Random.Range(30f, 60f);
			}
				
		}
	}
	
	
	/*
	 * Petal Release Methods
	 */
	private void StartPetals(){
				
		releasePetals = true;
		startWait = Random.Range(10f, 30f);
		// Stored once, so petals keep spawning from this spot even if the transform moves later.
		startPosition = Vector3.Scale(transform.position,scaleVector);	//To convert original object coordinates to the 600px height which this methods startPosition is normalized to, or to be specific, it's currentCurve
		ManagerValues.ButterflyPerchAdded(transform.position.x, transform.position.y);
			
	}
	
}
