/*
 * On Start, moves this object to ManagerValues.plantZaxis, keeping x and y.
 */
using UnityEngine;

public class MoveToPlantZaxis : MonoBehaviour {

	// Use this for initialization
	void Start () {


		transform.position = new Vector3(transform.position.x, transform.position.y, ManagerValues.plantZaxis);
	}
}
