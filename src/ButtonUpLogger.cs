using UnityEngine;

public class ButtonUpLogger : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnEnable()
	{
		// Subscribed on enable and removed on disable, so a disabled object receives no button
		// events.
		EasyButton.On_ButtonUp += HandleEasyButtonOn_ButtonUp;
	
	}

	void OnDisable()
	{
		EasyButton.On_ButtonUp -= HandleEasyButtonOn_ButtonUp;
	}

	void HandleEasyButtonOn_ButtonUp (string buttonName)
	{
		Debug.Log(buttonName);
	}

	void NewMethod ()
	{
		Debug.Log("anything I want");
	}
}
