using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the finished-tree reward: after lobWait it arcs the treat to target with spinning glow and
/// fades in the text.
/// </summary>
public class TreatUnlock : MonoBehaviour {
		
	public GameObject 	visualHolder;
	public GameObject 	visual;
	public Transform 	target;
	public GameObject 	textCongratulations;
	public GameObject 	textMessage;
	public GameObject 	glowHolder;
	public GameObject 	glowBack;
	public GameObject 	glowFront;
	
	public int treatNumber 		= 0;
	public Texture[] treatTex;
	public Texture[] textTex;	
		
	public float lobWait 		= 2;
	private float lobHeight 	= 60;
	private float lobTime 		= 0.9f;
	
	private Vector3 visualStartScale;
	private Vector3 glowHolderStartScale;			
	
	private bool rotateGlow;
	private float rotationBack = 10;
	private float rotationFront = -20;
	private float aspectAdjust = -60;
	
	
	/// <summary>
	/// Unsubscribes here too, in case the object is destroyed before the tree finishes.
	/// </summary>
	void OnDestroy(){ ManagerEvents.onTreeFinished -= TreeFinished; }
	
	void Start () {
		
		//Adjust the treat lob target based on aspect ratio of device, the screen is slightly different from 16:9 (which is what the game is designed for) so we use magic numbers to smoothly move it over a bit more
		if(Camera.main.aspect < 1.7f){
			aspectAdjust *= ManagerValues.scaleFactor;
			target.SetPositionX(target.transform.position.x + aspectAdjust);
		}
		
		//Set the textures
			visual.renderer.material.mainTexture = treatTex[treatNumber];
			textMessage.renderer.material.mainTexture = textTex[treatNumber];
		
		//Adjust the lob height for the resolution
			lobHeight *= ManagerValues.scaleFactor;
		
		//Set the start scale of the visuals
			visualStartScale = new Vector3(20, 20, 20);
			glowHolderStartScale = new Vector3(0.2f, 0.2f, 0.2f);
			
		//Hide the visuals at start
			visual.renderer.enabled = false;
			glowBack.renderer.enabled = false;
			glowFront.renderer.enabled = false;
			textCongratulations.renderer.enabled = false;
			textMessage.renderer.enabled = false;
		
		//Set the text alpha to 100% transparent
			TextAlpha(0);
		
		
		ManagerEvents.onTreeFinished += TreeFinished;
	}
		
	// Update is called once per frame
	private void Update () {
		
		if(rotateGlow){
			glowBack.transform.Rotate(0, 0, rotationBack * Time.deltaTime);
			glowFront.transform.Rotate(0, 0, rotationFront * Time.deltaTime);		
		}		
	}
	
	/*
	 * Event Handling Methods	 
	 */
	private void TreeFinished(){
		// Unsubscribed before starting, so a second event cannot start a second lob.
		ManagerEvents.onTreeFinished -= TreeFinished;
		StartCoroutine(LobTreat());
	}
	
	/*
	 * Unlock Treat Methods	 
	 */
	private IEnumerator LobTreat(){
						
		//Wait before lobbing the treat
			float timer = 0;
			while(timer < lobWait){
				yield return 0;
				timer += Time.deltaTime;
			}
		
		rotateGlow = true;
		
		visual.renderer.enabled = true;
		glowBack.renderer.enabled = true;
		glowFront.renderer.enabled = true;
		textCongratulations.renderer.enabled = true;
		textMessage.renderer.enabled = true;
			
		//Animate
			iTween.MoveBy(visual, iTween.Hash("y", lobHeight, "time", lobTime * 0.5f, "easeType", "easeOutSine"));
			iTween.MoveBy(visual, iTween.Hash("y", -lobHeight, "time", lobTime * 0.5f, "delay", lobTime * 0.5f, "easeType", "easeInSine"));				
						
			iTween.MoveTo(visualHolder, iTween.Hash("position", target.transform.position, "time", lobTime, "easeType", "linear"));
			iTween.ScaleFrom(visual, iTween.Hash("scale", visualStartScale, "time", lobTime, "easeType", "linear"));
			iTween.ScaleFrom(glowHolder, iTween.Hash("scale", glowHolderStartScale, "time", lobTime, "easeType", "linear"));
												
		
		//Show the message text
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "delay", lobTime * 0.5f, "time", lobTime, "onupdate", "TextAlpha"));	
		
	}
		
	private void TextAlpha(float AlphaLevel){
		Color tempColor = textCongratulations.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		textCongratulations.renderer.material.SetColor("_TintColor", tempColor);
			
		tempColor = textMessage.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		textMessage.renderer.material.SetColor("_TintColor", tempColor);
	}
	
	
}
