using UnityEngine;

public class SunIconAppearance : MonoBehaviour
{	
	/// <summary>
	/// Icon visibility is carried by the alpha of the material's _TintColor, not by this flag.
	/// </summary>
	private bool iconVisible=false;								// whether icon is visible or not	
	public Texture fullBright;
	public Texture tenPercent;
	public Texture twentyPercent;
	public Texture thirtyPercent;
	public Texture fortyPercent;
	public Texture fiftyPercent;
	public Texture sixtyPercent;
	public Texture seventyPercent;
	public Texture eightyPercent;
	public Texture ninetyPercent;
	public Texture ninetyFivePercent;
	public Texture fullBlack;

	private bool iconStart;	// true when first starting to show shadow icon
	private bool iconReturn;	// true when returning from certain state, should STAY VISIBLE
	private bool timeToFade; 	// (for fading icon in and out) true when the fading starts	
	private bool mushroomActivated; 	// has the mushroom been used and reset the shadows?	
	private bool undulate;		// true when shadow is almost at limit
	private bool undulatingUp;		// true when shadow is almost at limit and fading in
	private bool plantAlive;			// is the plant alive still?
	private bool done;			// has the tree been completed?
	
	private float timer;		// for seeing how long the ikon has been visible
	private float iconAlpha;	// alpha value of the iconAlpha

	/// <summary>
	/// Copied once in Start; UpdateShadowLimit replaces it and re-picks the texture.
	/// </summary>
	private float shadowLimit;		// where the shadow reaches the limit
	private float shadowAverage;	// needed to display the correct icon

	private float initialWait = 2.0F;
	private float fadeInTime = 0.5F; 	// (for fading icon in and out) How long the fading in should last	
	private float fadeOutTime = 2.0F; 	// How long the fading out should last	
	private float undulateTime = 1.2F;		// when undulating, time between steps
	private bool showTut02 = false;		// when tut 2 opening bg is finished

	// Use this for initialization
	void Start ()
	{	
		shadowLimit = ManagerValues.shadowLimit;
		timer = 0;
	
		iconStart = plantAlive = true;
		iconReturn = timeToFade = undulate = undulatingUp = done = false;
		if (ManagerValues.showTut02)
			showTut02 = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (plantAlive)
		{
			// Checked first so a finished tree overrides fading and pulsing; done makes the hide
			// happen once.
			if (ManagerValues.treeFinished && !done)
			{					
				done = true;
				undulate = false;				
												
				Color shadowCol = renderer.material.GetColor ("_TintColor");
				shadowCol.a = 0;										
				renderer.material.SetColor ("_TintColor", shadowCol);
			}
			else if (iconReturn)	// just came back so fade back in
				FadingIn ();
			else if (undulate)	// as alpha of icon fades in/out
			{
				if (!ManagerValues.aPlantDied && !ManagerValues.treeFinished)
					Undulating ();
				else
				{
					undulate = false;
					Color idleCol = renderer.material.GetColor ("_TintColor");
					idleCol.a = 0;										
					renderer.material.SetColor ("_TintColor", idleCol);
				}
			}			
			else
			{
				if (iconStart)	// waiting for X seconds and then fade
					WaitingToFade ();
			
				if (timeToFade)	// as alpha of icon fades in/out
					FadingOut ();
			}
		}
	}	
	
	public void ShowIcon()		// called from timeCounter when player has clicked on timer
	{
		// A click is ignored while pulsing or already fading in, so neither restarts midway.
		if (!undulate && !iconReturn)
		{
			iconReturn = true;
			timeToFade = false;
			timer = 0;		
		}
		
		if (showTut02)
			ManagerValues.tut02step01finished = true;
	}

	// Called by treeScript when ManagerValues.shadowsChange=true;
	// As shadow gets larger, so changes the texture
	public void UpdateIcon(float ShadowAverage = 0)
	{
		// Zero or below keeps the stored average, which lets UpdateShadowLimit re-run the mapping
		// with a new limit.
		if (ShadowAverage > 0)
			shadowAverage = ShadowAverage;

		timeToFade = false;		
		// While pulsing the timer is kept, so the pulse carries on without a fade-in restart.
		if (!undulate)
		{
			iconReturn = true;
			timer = 0;
		}
		
		mushroomActivated = false;
		undulate = false;
		
		// Bands are tenths of the limit, e.g. 45 of 100 gives 0.45, so fiftyPercent. From 0.8 up
		// the icon pulses. A zero limit with a positive average divides to infinity and lands on
		// ninetyFivePercent.
		if (shadowAverage == 0)
			renderer.material.mainTexture = fullBright;		
		else if ((shadowAverage/shadowLimit) < 0.1)
			renderer.material.mainTexture = tenPercent;			
		else if ((shadowAverage/shadowLimit) < 0.2)
			renderer.material.mainTexture = twentyPercent;	
		else if ((shadowAverage/shadowLimit) < 0.3)
			renderer.material.mainTexture = thirtyPercent;			
		else if ((shadowAverage/shadowLimit) < 0.4)
			renderer.material.mainTexture = fortyPercent;			
		else if ((shadowAverage/shadowLimit) < 0.5)
			renderer.material.mainTexture = fiftyPercent;		
		else if ((shadowAverage/shadowLimit) < 0.6)
			renderer.material.mainTexture = sixtyPercent;			
		else if ((shadowAverage/shadowLimit) < 0.7)
			renderer.material.mainTexture = seventyPercent;				
		else if ((shadowAverage/shadowLimit) < 0.8)
			renderer.material.mainTexture = eightyPercent;		
		else if ((shadowAverage/shadowLimit) < 0.9)
		{
			renderer.material.mainTexture = ninetyPercent;	
			undulate = true;
		}
		else 
		{
			renderer.material.mainTexture = ninetyFivePercent;	
			undulate = true;
		}			
	}
	
	/// <summary>
	/// Clearing the average makes a following UpdateIcon() with no argument show fullBright.
	/// </summary>
	private void MushroomActivated()
	{
		mushroomActivated = true;
		shadowAverage = 0;
		undulate = false;
	}
	
	private void UpdateShadowLimit(float newLimit)
	{
		shadowLimit = newLimit;
		UpdateIcon(shadowAverage);
	}

	private void WaitingToFade()	// show icon when timer is clicked
	{				
		timer += Time.deltaTime;
		if (timer > initialWait)
		{
			timeToFade = true;
			iconStart = false;
			timer = 0;
			// Only the first wait is 2 s; every later one is 1.75 s.
			initialWait = 1.75F;
		}		
	}

	// fade icon back in when plant has downgraded, starting from 0
	private void FadingIn()
	{
		timer += Time.deltaTime;	
		if (timer > fadeInTime)
		{
			Color shadowCol = renderer.material.GetColor ("_TintColor");
			shadowCol.a = 0.5f;										
			renderer.material.SetColor ("_TintColor", shadowCol);
			
			iconStart = true;
			iconReturn = false;
			timer = 0;
			// Later fade-ins take 0.25 s instead of the first 0.5 s.
			fadeInTime = 0.25F;
		}
		else
		{
			// Alpha ramps from 0 to 0.5, e.g. 0.25 s into 0.5 s gives 0.25.
			float scale = timer/fadeInTime;
			
			Color shadowCol = renderer.material.GetColor ("_TintColor");
			shadowCol.a = 0.5f*scale;										
			renderer.material.SetColor ("_TintColor", shadowCol);
		}
	}	
	
	// fade icon to nothing, 
	//started when words are completely gone, time variables pre-calculated to end with alpha = 0
	private void FadingOut()
	{
		timer += Time.deltaTime;
		if (timer > fadeOutTime)
		{
			timer = 0;
			Color shadowCol = renderer.material.GetColor ("_TintColor");
			shadowCol.a = 0;										
			renderer.material.SetColor ("_TintColor", shadowCol);			
			timeToFade = false;			
			if (ManagerValues.treeFinished)
				done = true;
		}
		else
		{
			// Alpha is only ever lowered, never raised. The cap 0.5 - scale reaches 0 halfway,
			// e.g. at 1 s of 2 s, so the second half stays invisible.
			float scale = timer/fadeOutTime;			
			Color shadowCol = renderer.material.GetColor ("_TintColor");
			if (shadowCol.a > 0.5f-scale)
				shadowCol.a = 0.5f-scale;
			renderer.material.SetColor ("_TintColor", shadowCol);			
		}
	}		
	
	// icon is visible and constantly glowing
	private void Undulating()
	{
		timer += Time.deltaTime;
		// Alpha swings between 0.2 and 0.5, 1.2 s each way, so 2.4 s per cycle. undulatingUp
		// starts false, so the first step fades down from 0.5.
		if (undulatingUp)
		{
			if (timer > undulateTime)
			{
				timer = 0;				
				undulatingUp = false;
			}
			else
			{
				float scale = timer/undulateTime;
				Color shadowCol = renderer.material.GetColor ("_TintColor");
				shadowCol.a = 0.2f + (0.3f*scale);										
				renderer.material.SetColor ("_TintColor", shadowCol);
			}
		}
		else
		{
			if (timer > undulateTime)
			{
				timer = 0;				
				undulatingUp = true;
			}
			else
			{
				float scale = timer/undulateTime;
				Color shadowCol = renderer.material.GetColor ("_TintColor");
				shadowCol.a = 0.5f - (0.3f*scale);										
				renderer.material.SetColor ("_TintColor", shadowCol);
			}				
		}
	}		

	public void GameOver ()
	{
		// With plantAlive false Update no longer touches alpha, so the black icon stays at 0.5.
		plantAlive = false;
		undulate = false;
		renderer.material.mainTexture = fullBlack;
		Color gameOverCol = renderer.material.GetColor ("_TintColor");
		gameOverCol.a = 0.5F;										
		renderer.material.SetColor ("_TintColor", gameOverCol);		
	}
}
