using UnityEngine;

/// <summary>
/// Walks through the text array. The picture stays hidden until text step 3, then changes picture
/// with each later step.
/// </summary>
public class TutMushroomInstructions : MonoBehaviour 
{
	public GameObject text;

	//branchWholePlant01,branchClose,
	//branchSelected,timesToApprove,branchPressed
	public Texture[] instructions;
	
	//instructlocateAGreenBranch										
	//pressMouse,fingerPress,hold,numFingers,treeBase,dragging,letGo		
	//instructClick
	public Texture[] instructionsText;
	
	bool fadeOutNow;
	bool fadeBackNow;
	
	float fadeoutTime = 0.5f;         
	float fadeinTime = 1.0f;
	
	public float offsetX;
	public float offsetY;
	public float shiftY;

	float aspectAdjust = 8.0f;
	
	bool firstJumpFinished;
	bool secondJumpFinished;
	
	/// <summary>
	/// While this is true, SetAlpha leaves the picture alpha untouched and NewInstruction does not
	/// swap the picture.
	/// </summary>
	bool stopPicChanges = true;
	
	bool done;
	
	int currentMemberText;
	int currentMemberPic;
	
	//set start position
	public void Start () 
	{
		//set picture start position
		//NOTE: must move child, text, to move text because text is placed in scene relative to the parent
		//can see this happens in the editor
		transform.position = new Vector3(Screen.width*0.5f - ManagerBranches.iconXinsetScaled,-Screen.height*0.23f,transform.position.z);
		
		//get scaled offset
		offsetX *= ManagerValues.scaleFactor;
		offsetY *= ManagerValues.scaleFactor;
		// The offsets are scaled in place, so calling Start a second time would scale them twice.
		shiftY *= ManagerValues.scaleFactor;
		
		text.transform.position = new Vector3(Screen.width*0.5f  - ManagerBranches.iconXinsetScaled + offsetX,-Screen.height*0.23f + offsetY,transform.position.z);
		
		//set picture start image
		renderer.material.mainTexture = instructions[0];
		text.renderer.material.mainTexture = instructionsText[0];
		

		//adjust x-value for 4:3
		//NOTE:
		//adjust once assumes not going to change aspect ratios, or else another formula is needed
		if(Camera.main.aspect < 1.7f)
		{	
			aspectAdjust *= ManagerValues.scaleFactor;
			
			text.transform.SetPositionX(text.transform.position.x + aspectAdjust);
			
			text.transform.localScale *= 0.93f;
		}
	}
	
	void Update () 
	{
		if(!done)
		{
			InstructionCheck();
		
			if(fadeOutNow)
			{
				FadeOut();
			}
			if(fadeBackNow)
			{
				FadeBackIn();
			}
		}
	}

	void InstructionCheck()
	{
		//if a branch is selected, first jump NOT finished, and the text is currently step 1 (i.e. 0 index)
		if(!firstJumpFinished && currentMemberText == 0 && ManagerValues.branchSelected)
		{
			fadeOutNow = true;
			
			firstJumpFinished = true;
		}
		
		//if a branch is selected, second jump NOT finished, and the text is currently step 3 (i.e. 2 index)
		else if(!secondJumpFinished && currentMemberText == 2 && ManagerValues.branchSelected)
		{
			fadeOutNow = true;
			
			secondJumpFinished = true;
		}

		else if(ManagerValues.tutorialBranchPlaced)
		{
			fadeOutNow = true;
			
			// Cleared so one placement advances exactly one step.
			ManagerValues.tutorialBranchPlaced = false;
		}
	}
	
	void FadeOut()
	{
		fadeOutNow = false;
		
		iTween.ValueTo(gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","linear","time",fadeoutTime,"onupdate", "SetAlpha","onComplete", "NewInstruction","onCompleteTarget",gameObject));

	}
	
	
	
	void NewInstruction()
	{
		fadeBackNow = true;

		currentMemberText++;
		
		//NOTE
		//shift the text when this step is reached
		if(currentMemberText == 3)
		{
			// This moves the text by shiftY only once, when index 3 is reached after a fade-out.
			text.transform.position = new Vector3(text.transform.position.x,text.transform.position.y+shiftY,text.transform.position.z);
		}

		//NOTE
		//the process finishes at the end of the length of the text array

		if(currentMemberText < instructionsText.Length)
		{
			//switch out text picture
			text.renderer.material.mainTexture = instructionsText[currentMemberText];

			//switch out base picture

			//if not stopping the pic changes
			if(!stopPicChanges)
			{
				//and the current member has not maxed out
				if(currentMemberPic < instructions.Length)
				{
					// currentMemberPic is raised once in PicCheck and again on each swap here.
					// After index 3, pictures are shown starting from index 1.
					renderer.material.mainTexture = instructions[currentMemberPic];
					
					//icrement the members that can be switched out
					currentMemberPic++;
				}
			}

		}
		//after reach end of List
		//stop animation at end
		else
		{
			fadeBackNow = false;
			
			done = true;
			
			//disable picture and text
			gameObject.SetActive(false);
			text.SetActive(false);
		}
		
	}
	
	



	void FadeBackIn()
	{
		fadeBackNow = false;
		
		// PicCheck runs when the fade-in completes, so the picture is revealed starting from the
		// next step.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",fadeinTime,"onupdate", "SetAlpha","onComplete", "PicCheck","onCompleteTarget",gameObject));
		
	}

	void PicCheck()
	{
		if(currentMemberText == 3)
		{
			// This is set again on every fade-in that completes at index 3. The same fade-in also
			// raises currentMemberPic once more.
			stopPicChanges = false;
			
			//0 index is for 1_1 pic, 1 index is for 1_2 pic, etc.
			currentMemberPic++;
		}
	}
	
	//fade in/out functions
	void SetAlpha(float AlphaLevel)
	{
		if(!stopPicChanges)
		{
			Color Temp = renderer.material.GetColor("_TintColor");
			
			Temp.a = AlphaLevel;
			
			renderer.material.SetColor("_TintColor",Temp);
		}
		
		Color Temp2 = text.renderer.material.GetColor("_TintColor");
		
		Temp2.a = AlphaLevel;
		
		text.renderer.material.SetColor("_TintColor",Temp2);
	}
	
}
