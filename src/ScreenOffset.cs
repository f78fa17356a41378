using UnityEngine;

public class ScreenOffset : MonoBehaviour
{
	public bool fromLeft;
	public bool fromTop;
	public float offsetSides;		// how many pixels on X axis from far left or far right	
	public float offsetUpDown;		// how many pixels on Y axis from top or bottom	
	private float originalScreenHeight = 600;	// iPad screen height
	
	void Awake() 
	{
		// scale offset by same amount as resolution, irrespective of X and Y
		float resScaleRatio = Screen.height / originalScreenHeight;
		// Done in Awake so Start already uses the scaled offsets.
		offsetSides *=  resScaleRatio;		
		offsetUpDown *=  resScaleRatio;
	}
	
	void Start()
	{
		// sort out what side it's coming from
		float halfColliderWidth = (collider.bounds.max.x - collider.bounds.min.x) * 0.5f;	// doesn't work in Awake
        // Screen half-width is used as a world coordinate, so this assumes one unit per pixel with
        // the origin at screen centre. Half the collider width puts the edge at the offset. E.g.
        // width 1024, offset 20, collider 100 wide from the left gives -512+20+50 = -442.
        if (fromLeft)
	        transform.position = new Vector3((-Screen.width*0.5F)+offsetSides+halfColliderWidth,transform.position.y,transform.position.z);
	    else
	        transform.position = new Vector3((Screen.width*0.5F)-offsetSides-halfColliderWidth,transform.position.y,transform.position.z);	    	    
		
		// sort out what side it's coming from
		float halfColliderHeight = (collider.bounds.max.y - collider.bounds.min.y) * 0.5f;
        if (fromTop)
	        transform.position = new Vector3(transform.position.x, (Screen.height*0.5F)-offsetUpDown-halfColliderHeight,transform.position.z);
	    else
	        transform.position = new Vector3(transform.position.x, (-Screen.height*0.5F)+offsetUpDown+halfColliderHeight,transform.position.z);	    	    
	}	
}
