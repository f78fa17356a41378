using UnityEngine;

/// <summary>
/// Pulses the ring alpha between minAlpha (0) and maxAlpha after step one. It stops after a
/// fade-down has finished once step two is done.
/// </summary>
public class Tut02SelectionRings : MonoBehaviour 
{
	float alphaLevel;
	float minAlpha;
	float maxAlpha = 0.28f;

	float rampTime = 1.33f;

	bool done;

	bool rampingUp = true;
	bool startRamp = true;
	bool pauseRamp;

	void Start()
	{
		SetAlpha(0f);
	}

	void Update()
	{
		//check glob file to see if done
		if(ManagerValues.tut02step02finished && !rampingUp)
		{
			done = true;
		}

		if(ManagerValues.tut02step01finished)
		{
			//check if ramp is starting, and if so, ramp up now
			RampCheck();
		}


		//if pressed, then the text will be flushing in/out, so stop it from updating alpha levels 
		//(which also fixes glitch of rings showing up before text flushes in)
		if(ManagerValues.tutorialBranchSelected)
		{
			pauseRamp = true;
		}
		else
		{
			pauseRamp = false;
		}
	}

	void RampCheck()
	{
		if(startRamp)
		{
			// A selection only holds back the start of a ramp up. A ramp down still starts, and a
			// ramp already running is not stopped.
			if(rampingUp && !pauseRamp)
			{
				startRamp = false;
				
				iTween.ValueTo(gameObject,iTween.Hash("from",minAlpha,"to",maxAlpha,"easeType","easeOutQuad","time",rampTime,"onupdate", "SetAlpha","onComplete", "DoneRamping","onCompleteTarget",gameObject));
					
			}
			else if(!rampingUp)
			{
				startRamp = false;
				
				iTween.ValueTo(gameObject,iTween.Hash("from",maxAlpha,"to",minAlpha,"easeType","easeInQuad","time",rampTime,"onupdate", "SetAlpha","onComplete", "DoneRamping","onCompleteTarget",gameObject));

			}


		}
	}


	void SetAlpha(float AlphaLevel)
	{
		alphaLevel = AlphaLevel;

		Color Temp = renderer.material.GetColor("_TintColor");

		Temp.a = alphaLevel;

		renderer.material.SetColor("_TintColor",Temp);
	}

	void DoneRamping()
	{
		// DoneRamping after a fade-down flips rampingUp, so once done is set the next completion
		// disables the object.
		if(!done)
		{
			//set the opposite of what it was set to after it just finished
			rampingUp = !rampingUp;

			//allow the next ramp to start once this one has finished
			startRamp = true;
		}
			
		else
		{
			gameObject.SetActive(false);
		}
	}
}
