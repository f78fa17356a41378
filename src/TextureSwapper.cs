/*
 * Swaps the shared material's texture, so every object using it changes. It starts low-res and
 * goes high-res once a plant dies or the door zooms in. It returns to low-res once viewTreeAgain
 * is set, and each swap happens at most once.
 */
using UnityEngine;

public class TextureSwapper : MonoBehaviour
{
	public Texture lowRes;
	public Texture highRes;
	private bool droppedToLow;
	private bool raisedToHigh;		
	
	// Use this for initialization
	void Start ()
	{
		renderer.sharedMaterial.mainTexture = lowRes;
	}
		
	// Update is called once per frame
	void Update ()
	{	
		if (ManagerValues.aPlantDied || ManagerValues.zoomInDoor)
		{
			if (!raisedToHigh)
			{	
				renderer.sharedMaterial.mainTexture = highRes;
				raisedToHigh = true;
			}
			else if (!droppedToLow)
			{
				if (ManagerValues.viewTreeAgain)
				{
					renderer.sharedMaterial.mainTexture = lowRes;
					droppedToLow = true;
				}
			}
		}
	}	
}
