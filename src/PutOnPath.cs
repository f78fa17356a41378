/*
 * Moves this object along the inspector-set path with sparkles once the tree-finished event fires.
 * StartParticles plays the sparkles and sets particlesStarted. Update then advances a timer and
 * places the object timer/4 of the way along the path with iTween.PutOnPath. After 4 seconds it
 * stops the sparkles. particlesStarted keeps later events from starting the run again.
 */
using UnityEngine;


public class PutOnPath : MonoBehaviour {
	
	// ================================================ 
	// VARIABLES ==================================== >
	// ================================================ 
	
	// FLOAT
	private float travelTime = 4f;
	
	// PUBLIC >
	public ParticleSystem sparkles;
	
	// INTERNAL >
	public Transform[] path;
	private float percentage;
	private float timer;
	private bool particlesStarted;

	private bool particlesStopped;
	
	// ================================================ 
	// EVENTS ======================================= >
	// ================================================ 
	
	void OnEnable () {
		ManagerEvents.onTreeFinished += StartParticles;
	}
	
	void OnDisable () {
		ManagerEvents.onTreeFinished -= StartParticles;
	}
	
	void Start () {
	}
	
	/// <summary>
	/// Two seconds after the event, percentage is 2/4 = 0.5, halfway along; after 4 s the object
	/// stays at the last point it was placed.
	/// </summary>
	void Update () {
		
		if (particlesStarted) {
			
			// TIMER >
			timer += Time.deltaTime;
			
			// STILL TIME >
			if (timer < travelTime) {
				
				// PERCENT >
				percentage = timer/travelTime;
				
				// ON THE GO >
				iTween.PutOnPath(this.gameObject, path, percentage);
				
			// DONE - HAPPENS ONCE >
			} else if (sparkles.isPlaying) {
				
				// STOP THE PARTICLES >
				sparkles.Stop();
				particlesStopped = true;
			}
		}
	}
	
	// =============================================================================================
	//  MY METHODS:
	// =============================================================================================
	
	private void StartParticles () {
		
		// ONLY ONCE >
		if (!particlesStarted && !particlesStopped) {
			
			// PLAY >
			sparkles.Play();
			
			// DONE >
			particlesStarted = true;
		}
	}
	
	private void OnDrawGizmos () {
		
		// DRAW THE PATH >
		iTween.DrawPath(path);
	}
}
