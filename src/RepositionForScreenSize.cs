using UnityEngine;

public class RepositionForScreenSize : MonoBehaviour
{
	private float originalScreenHeight = 600;	// iPad screen height
	
	void Awake() 
	{		
		// scale offset by same amount as resolution, irrespective of X and Y
		float resScaleRatio = Screen.height / originalScreenHeight;
		// Screen.height over a float divides as float. At 768 high the ratio is 1.28, so (100,50)
		// becomes (128,64). Z is unchanged.
		transform.localPosition = new Vector3(resScaleRatio*transform.localPosition.x, resScaleRatio*transform.localPosition.y, transform.localPosition.z);
	}	
}
