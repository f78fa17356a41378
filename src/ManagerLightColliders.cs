/*
 * Declares a static AddCollider entry point and Start and Update callbacks, all with empty bodies,
 * so calling AddCollider with any object, null included, changes nothing.
 */
using UnityEngine;

public class ManagerLightColliders : MonoBehaviour {
	
	// =============================================================================================
	//  PUBLIC VARS:
	// =============================================================================================
	
	public static void AddCollider (GameObject colliderSource) {
		
	}
	
	
	// =============================================================================================
	//  UNITY METHODS:
	// =============================================================================================
	
	private void Start () {
		
	}
	
	void Update () {
		
	}
}
