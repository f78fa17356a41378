using UnityEngine;

// Simple slow rotation used for background glows and clouds
// Set to 0 in Z axis to stop rotation

public class Rotation : MonoBehaviour
{    
	public float rotationRate = 10.0f;  
	
	// Update is called once per frame
	void Update ()
	{    
		// Degrees per second about Z; 10 makes a full turn in 36 s.
		transform.Rotate(Vector3.forward * rotationRate * Time.deltaTime);
	}
    
}
