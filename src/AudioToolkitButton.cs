using UnityEngine;

// This script manages the buttons for this demo and are not necessary for the operation of Audio Toolkit.
public class AudioToolkitButton : MonoBehaviour 
{
	void OnGUI()
	{
		// There are 3 test file to multi-test
		
		// Plays the test 1 - Happy music file [file name : Happy] and Test the condition
		if(GUI.Button(new Rect(10,10,200,50),"Play Happy"))
		{
			// Skips the call when this track is already playing, so clicking again does not
			// restart it.
			if(!AudioController.IsPlaying("Happy"))
			{
				AudioController.PlayMusic("Happy");
			}
		}
		
		// Plays the test 2 - Peaceful music file [file name : Peaceful] and Test the condition
		if(GUI.Button(new Rect(220,10,200,50),"Play Peaceful"))
		{
			if(!AudioController.IsPlaying("Peaceful"))
			{
				AudioController.PlayMusic("Peaceful");
			}
		}
		
		// Plays the test 3 - Medieval music file [file name : Medieval] and Test the condition
		if(GUI.Button(new Rect(430,10,200,50),"Play Medieval"))
		{
			if(!AudioController.IsPlaying("Medieval"))
			{
				AudioController.PlayMusic("Medieval");
			}
		}
	}
}
