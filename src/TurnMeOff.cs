/*
 * Hides its renderer on TurnMeOffPlease, leaving the object itself active.
 */
using UnityEngine;

public class TurnMeOff : MonoBehaviour {
	
	
	private void Start () {
		
	}
	
	private void Update () {
		
	}
	
	
	public void TurnMeOffPlease () {
		renderer.enabled = false;
	}
}
