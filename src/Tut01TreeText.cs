using UnityEngine;

/// <summary>
/// Shown once the starting branches are in, then steps through healthText, fading each texture out
/// and the next one in whenever a tutorial branch is placed; disables itself after the last one.
/// </summary>
public class Tut01TreeText : MonoBehaviour
{
	public Texture[] healthText;

	float fadeoutTime = 0.5f; 
	float fadeinTime = 0.5f; 
	bool active;
	bool fadeOutTextNow;
	bool fadeInTextNow = true;

	int currentMember;

	float aspectAdjust = -10.0f;

	/// <summary>
	/// Visibility starts only when numBranchesAdded equals this exactly, so a count that skips past
	/// 4 never shows the text.
	/// </summary>
	int numBranchesStart = 4;
	float maxAlphaText = 0.5f;

	// Use this for initialization
	void Start ()
	{
		//set text invisible
		SetAlphaText(0);

		//invisible at start
		renderer.enabled = false;

		//adjust x-value for 4:3
		if(Camera.main.aspect < 1.7f)
		{
			aspectAdjust *= ManagerValues.scaleFactor;

			transform.SetPositionX(transform.position.x + aspectAdjust);

			transform.localScale *= 0.93f;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		//make visible when the starting branches have been added
		if(!active && ManagerValues.numBranchesAdded == numBranchesStart)
		{
			renderer.enabled = true;
			active = true;
			// The starting branches' own placements don't step past the first text.
			ManagerValues.tutorialBranchPlaced = false;
		}

		if(active)
		{
			TextCheck();

			if(fadeOutTextNow)
			{
				FadeOutText();
			}

			else if(fadeInTextNow)
			{
				FadeInText();
			}
		}
	}

	//check if the player did something that would cause it to change
	void TextCheck()
	{
		//when a tutorial branch has been placed
		if(ManagerValues.tutorialBranchPlaced)
		{
			// The flag is cleared here so that one placement advances exactly one texture.
			fadeOutTextNow = true;
			ManagerValues.tutorialBranchPlaced = false;
		}

	}

	void FadeOutText()
	{
		fadeOutTextNow = false;

		// NewText runs only after the fade-out finishes, so the texture swap happens while alpha
		// is 0.
		iTween.ValueTo(gameObject,iTween.Hash("from",maxAlphaText,"to",0,"easeType","linear","time",fadeoutTime,"onupdate", "SetAlphaText","onComplete", "NewText","onCompleteTarget",gameObject));
		
	}
	
	//change to next text
	void NewText()
	{
		//begin fade in
		fadeInTextNow = true;

		//get next member
		currentMember++;

		//if not at the end of the list
		if(currentMember < healthText.Length)
		{
			//change texture to next member
			renderer.material.mainTexture = healthText[currentMember];
		}
		else
		{
			// Cleared so Update starts no fade-in on an object that is being disabled.
			fadeInTextNow = false;

			//disable after all text gone
			gameObject.SetActive(false);
		}

	}

	void FadeInText()
	{
		fadeInTextNow = false;
		
		// There is no completion callback, so the next advance depends only on another placement.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",maxAlphaText,"easeType","linear","time",fadeinTime,"onupdate", "SetAlphaText"));

	}

	//fade in/out functions
	void SetAlphaText(float AlphaLevel)
	{
		Color Temp = renderer.material.GetColor("_TintColor");
		
		Temp.a = AlphaLevel;
		
		renderer.material.SetColor("_TintColor",Temp);
	}

}
