/*
 * Spins two glow layers about Z each frame with opposite signs, the back one at 10 degrees per
 * second and the front one at -15, so the layers turn against each other.
 */
using UnityEngine;


public class MushroomGlowRotation : MonoBehaviour {
	
	// =============================================================================================
	//  PUBLIC VARS:
	// =============================================================================================
	
	public GameObject glowBack;
	
	public GameObject glowFront;
	
	// =============================================================================================
	//  PRIVATE VARS:
	// =============================================================================================
	
	private float rotationBack = 10f;
	
	/// <summary>
	/// Update multiplies this by Time.deltaTime, so the speed is per second whatever the frame
	/// rate; at 60 fps the front turns -0.25 degrees per frame.
	/// </summary>
	private float rotationFront = -15f;
	
	
	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Update () {
		
		// ROTATE THE GLOW >
		glowBack.transform.Rotate(0f, 0f, rotationBack*Time.deltaTime);
		
		// ROTATE THE GLOW >
		glowFront.transform.Rotate(0f, 0f, rotationFront*Time.deltaTime);
	}
}
