using UnityEngine;

/// <summary>
/// Steps the instruction picture and its child text through their arrays. The text array sets how
/// many steps there are, and the picture array may be shorter.
/// </summary>
public class Tut02Pictures : MonoBehaviour 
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

	float aspectAdjust = 10.0f;

	bool tut02Step01finished;
	bool tut02Step02finished;

	bool pausePicChanges;

	bool stopChangingPausePic;

	int currentMember;

	bool done;

	//set start position
	public void Start ()
	{
		//set picture start position
		//NOTE: must move child, text, to move text because text is placed in scene relative to the parent
		//can see this happens in the editor
		transform.position = new Vector3(Screen.width*0.5f - ManagerBranches.iconXinsetScaled,-Screen.height*0.23f,transform.position.z);
		// The text is placed from the same base position as the parent, plus the scaled offset, so
		// both start out lined up.
		text.transform.position = new Vector3(Screen.width*0.5f - ManagerBranches.iconXinsetScaled + offsetX*ManagerValues.scaleFactor,-Screen.height*0.23f + offsetY*ManagerValues.scaleFactor,transform.position.z);

		//set picture start image
		renderer.material.mainTexture = instructions[0];
		text.renderer.material.mainTexture = instructionsText[0];

		//adjust x-value for 4:3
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
		if(!tut02Step01finished)
		{
			//if so, then change picture and text
			if(ManagerValues.tut02step01finished)
			{
				//fade out picture 1
				fadeOutNow = true;

				//stop looking at booleans on checker sheet
				tut02Step01finished = true;
			}
		}
		else if(!tut02Step02finished)
		{
			// The second step finishes on any branch selection. It also sets the global
			// tut02step02finished that the selection rings read.
			if(ManagerValues.branchSelected)
			{
				//fade out picture 2
				fadeOutNow = true;

				//stop looking at booleans on checker sheet
				tut02Step02finished = true;
				//also make sure tutorial knows 1 and 2 are finished
				ManagerValues.tut02step02finished = true;
				
			}
		}

		else
		{
			if(!stopChangingPausePic)
			{
				// From the third step on, the base picture keeps its alpha while only the text
				// fades, unless the last text has been reached.
				pausePicChanges = true;
			}

			if(ManagerValues.tutorialBranchPlaced)
			{
				fadeOutNow = true;
				ManagerValues.tutorialBranchPlaced = false;

				// On the last text the picture is let fade again, so picture and text go out
				// together before both are disabled.
				if(currentMember >= instructionsText.Length-1)
				{
					//stop changing it immediately
					pausePicChanges = false;
					stopChangingPausePic = true;
				}
			}
		}
	}

	void FadeOut()
	{
		fadeOutNow = false;
		
		// Once the fade-out completes, NewInstruction swaps textures while everything is
		// invisible.
		iTween.ValueTo(gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","linear","time",fadeoutTime,"onupdate", "SetAlpha","onComplete", "NewInstruction","onCompleteTarget",gameObject));

	}
	
	void NewInstruction()
	{
		fadeBackNow = true;

		currentMember++;

		//change picture
		if(currentMember < instructionsText.Length)
		{
			//switch out text picture
			text.renderer.material.mainTexture = instructionsText[currentMember];

			//switch out base picture
			if(currentMember < instructions.Length)
			{
				// Past the end of instructions the last picture stays, while the text keeps
				// advancing.
				renderer.material.mainTexture = instructions[currentMember];
			}
		}

		//stop animation at end
		else
		{
			fadeBackNow = false;

			done = true;

			//disable picture and text
			gameObject.SetActive(false);
			// The text is disabled separately; this keeps the step correct even if it is not a
			// child in the scene.
			text.SetActive(false);
		}

	}

	void FadeBackIn()
	{
		fadeBackNow = false;
		
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",fadeinTime,"onupdate", "SetAlpha"));
	
	}

	//fade in/out functions
	void SetAlpha(float AlphaLevel)
	{
		// The text alpha is always updated, and the picture alpha only while picture changes are
		// not paused.
		if(!pausePicChanges)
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
