using UnityEngine;

public class TextureCombiner : MonoBehaviour
{
	public RenderTexture myRenderTexture;
	private Texture2D myTexture2D;
	private Texture myTexture;
	
	private float updateTimer;
	private float resetTimer = 2.0F;
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Counts up and wraps to zero once resetTimer of 2 s has passed.
		updateTimer += Time.deltaTime;
		if (updateTimer > resetTimer)
			updateTimer = 0;
	}
}
