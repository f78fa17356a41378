using UnityEngine;

/// <summary>
/// Shows four visuals one after another, keyed to numTotalAdded values 0, 1, 2 and 3. Each one
/// waits until the one before it has been deactivated.
/// </summary>
public class Tut03Text : MonoBehaviour 
{
	public GameObject visual01;						//Visualize health as ____. Use below to estimate.;
	public GameObject visual02;						//Holding down + on the joystick?;
	public GameObject visual03;						//Visualize health as ____. Use below to estimate.;									//To make more branches?;
	public GameObject visual04;						//Release + on the joystick.;
	
	bool doneVisual01;								//checkers to not allow reactivation after complete;
	bool displayedVisual02;
	bool doneVisual02;
	bool displayedVisual03;
	bool doneVisual03;
	bool displayedVisual04;
	bool doneVisual04;

	float fadeTime = 0.5f;

	float aspectAdjust = -10.0f;

	// Use this for initialization
	void Start () 
	{
		//adjust x-value for 4:3
		if(Camera.main.aspect < 1.7f)
		{
			aspectAdjust *= ManagerValues.scaleFactor;
			
			transform.SetPositionX(transform.position.x + aspectAdjust);
			
			transform.localScale *= 0.93f;
		}

		//set 2:4 to visual01 x-position
		//because otherwise when one turns off the next is noticeably offset
		UnifyPositionsX();
		
		//NOTE:
		//can't set this in editor because the tinting, even if set to 0 is too much
		//this function uses the c# or script version of how the tinting is set
		
		//set's 2:4 alphas to 0 so they're not visible until their turn to appear
		InitialAlpha();
		
		//turn them off so they're not seen until their turn
		DeactivateAllButOne();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Visual 01 fades out once the count goes above 0.
		if(!doneVisual01)
		{
			CheckVisual01();
		}
		
		// Each later check waits until the previous visual is inactive. That happens only after
		// its fade-out completes, so two fades never overlap.
		if(!doneVisual02 && !visual01.activeSelf)
		{
			CheckVisual02();
		}
		
		if(!doneVisual03 && !visual02.activeSelf)
		{
			CheckVisual03();
		}
		
		if(!doneVisual04 && !visual03.activeSelf)
		{
			CheckVisual04();
		}
	}
	
	void CheckVisual01()
	{
		if(ManagerValues.numTotalAdded > 0)
		{
			// The tweens here have no onCompleteTarget, so iTween sends the completion to
			// gameObject, which is this object.
			iTween.ValueTo(gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual01","oncomplete", "DeactivateVisual01"));
			
			doneVisual01 = true;
		}
	}
	
	void CheckVisual02()
	{
		//if not displayed yet
		if(!displayedVisual02)
		{
			// The check uses ==, so if the count jumps past 1 before visual01 is gone, visual02
			// never shows and the chain after it stalls.
			if(ManagerValues.numTotalAdded == 1)
			{
				visual02.SetActive(true);
				
				iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual02"));
				
				displayedVisual02 = true;
			}
		}
		
		//else it IS being displayed
		else
		{
			//if numTotalAdded > 1 because the other two need to come after
			if(ManagerValues.numTotalAdded > 1)
			{
				// Once this sets doneVisual02, Update stops checking, and visual03 can begin only
				// after DeactivateVisual02 runs.
				iTween.ValueTo(gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual02","oncomplete", "DeactivateVisual02"));
					
				doneVisual02 = true;
			}
		}
	}
	
	void CheckVisual03()
	{
		//if not displayed yet
		if(!displayedVisual03)
		{
			if(ManagerValues.numTotalAdded == 2)
			{
				visual03.SetActive(true);
				
				iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual03"));
				
				displayedVisual03 = true;
			}
			
			
		}
		
		//else it IS being displayed
		else
		{
			if(ManagerValues.numTotalAdded > 2)
			{
				iTween.ValueTo(gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual03","oncomplete", "DeactivateVisual03"));
				
				doneVisual03 = true;
			}
		}
	}
	
	void CheckVisual04()
	{
		//if not displayed yet
		if(!displayedVisual04)
		{
			if(ManagerValues.numTotalAdded == 3)
			{
				visual04.SetActive(true);
				
				iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual04"));
				
				displayedVisual04 = true;
			}
			
			
		}
		
		//else it IS being displayed
		else
		{
			if(ManagerValues.numTotalAdded > 3)
			{
				iTween.ValueTo(gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","linear","time",fadeTime,"onupdate", "SetAlphaVisual04","oncomplete", "DeactivateVisual04"));
				
				doneVisual04 = true;
			}
		}
	}
	
	
	/// <summary>
	/// This runs after the 4:3 shift of the parent, so every visual lines up with visual01's
	/// adjusted x.
	/// </summary>
	void UnifyPositionsX()
	{
		//move other objects to where the first one is
		visual02.transform.SetPositionX(visual01.transform.position.x);
		visual03.transform.SetPositionX(visual01.transform.position.x);
		visual04.transform.SetPositionX(visual01.transform.position.x);
	}
	
	void DeactivateVisual01()
	{
		//turn off
		visual01.SetActive(false);
	}
	
	void DeactivateVisual02()
	{
		//turn off
		visual02.SetActive(false);
	}
	
	void DeactivateVisual03()
	{
		//turn off
		visual03.SetActive(false);
	}
	
	void DeactivateVisual04()
	{
		//turn off
		visual04.SetActive(false);
	}
	
	void DeactivateAllButOne()
	{
		visual02.SetActive(false);
		visual03.SetActive(false);
		visual04.SetActive(false);
	}
	
	/// <summary>
	/// This must come before DeactivateAllButOne. Each visual then fades in from alpha 0 when it is
	/// turned back on.
	/// </summary>
	void InitialAlpha()
	{
		Color TempI = visual02.renderer.material.GetColor("_TintColor");
		TempI.a = 0;
		visual02.renderer.material.SetColor("_TintColor",TempI);
		
		TempI = visual03.renderer.material.GetColor("_TintColor");
		TempI.a = 0;
		visual03.renderer.material.SetColor("_TintColor",TempI);
		
		TempI = visual04.renderer.material.GetColor("_TintColor");
		TempI.a = 0;
		visual04.renderer.material.SetColor("_TintColor",TempI);
	}
	
	//fade out
	void SetAlphaVisual01(float Alpha)
	{
		Color Temp = visual01.renderer.material.GetColor("_TintColor");
		
		Temp.a = Alpha;
		
		visual01.renderer.material.SetColor("_TintColor",Temp);
	}
	
	//fade in out
	void SetAlphaVisual02(float Alpha)
	{
		Color Temp = visual02.renderer.material.GetColor("_TintColor");
		
		Temp.a = Alpha;
		
		visual02.renderer.material.SetColor("_TintColor",Temp);
	}
	
	//fade in out
	void SetAlphaVisual03(float Alpha)
	{
		Color Temp = visual03.renderer.material.GetColor("_TintColor");
		
		Temp.a = Alpha;
		
		visual03.renderer.material.SetColor("_TintColor",Temp);
	}
	
	//fade in out
	void SetAlphaVisual04(float Alpha)
	{
		Color Temp = visual04.renderer.material.GetColor("_TintColor");
		
		Temp.a = Alpha;
		
		visual04.renderer.material.SetColor("_TintColor",Temp);
	}
}
