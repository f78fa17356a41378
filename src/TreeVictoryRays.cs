/*
 * Counter-rotates two ray faces about Z each frame, the back face at 10 degrees per second and the
 * front face at -20.
 */
using UnityEngine;

public class TreeVictoryRays : MonoBehaviour {
	
	// =============================================================================================
	//  PUBLIC VARS:
	// =============================================================================================
	
	public GameObject backFace;
	
	public GameObject frontFace;
	
	// =============================================================================================
	//  PRIVATE VARS:
	// =============================================================================================
	
	private float rotationBack = 10f;
	
	private float rotationFront = -20f;
	
	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Start () {
		
	}
	
	private void Update () {
		
		// ROTATE THE FACES >
		backFace.transform.Rotate(0f, 0f, rotationBack*Time.deltaTime);
		// Scaling by Time.deltaTime keeps the speed the same at any frame rate; at 30 fps the
		// front turns about -0.67 degrees per frame.
		frontFace.transform.Rotate(0f, 0f, rotationFront*Time.deltaTime);
	}
}
