/*
 * Editor-only marker: a radius-20 wire sphere at this object's position.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour {
	
	void OnDrawGizmos () {
		Gizmos.DrawWireSphere(transform.position, 20);
	}
}
