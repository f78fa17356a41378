/*
 * On Start, moves this object to ManagerValues.treeZaxis, keeping x and y.
 */
using UnityEngine;

public class MoveToTreeZaxis : MonoBehaviour {

	// Use this for initialization
	void Start () {


		transform.position = new Vector3(transform.position.x, transform.position.y, ManagerValues.treeZaxis);
	}
}
