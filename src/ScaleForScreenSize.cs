using UnityEngine;

// Scales an object relatively to the original resolution vs the new resolution

public class ScaleForScreenSize : MonoBehaviour
{
	private float originalScreenHeight = 600;	// iPad screen height
	
	void Awake()
	{
		// scale offset by same amount as resolution, irrespective of X and Y
		float resScaleRatio = Screen.height / originalScreenHeight;
		Vector3 resScaleVector = new Vector3(resScaleRatio, resScaleRatio, 1.0f);
		// Z stays at 1 so depth is untouched. At 1200 high, X and Y are doubled.
		transform.localScale = Vector3.Scale(transform.localScale, resScaleVector);
	}	
}
