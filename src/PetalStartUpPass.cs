/*
 * Relays a StartPetals message on to the assigned tree flower holder object.
 */
using UnityEngine;

public class PetalStartUpPass : MonoBehaviour {

	public GameObject treeFlowerHolder;
	
	private void StartPetals(){
		treeFlowerHolder.SendMessage("StartPetals");
	}
	
}
