using UnityEngine;

public class ButterflyPerch : MonoBehaviour {
	
	/// <summary>
	/// Registers the perch once at Start; moving the object afterwards is not reported.
	/// </summary>
	private void Start () {
		
		// STORE X AND Y FOR PLAYER TO USE >
		ManagerValues.ButterflyPerchAdded(this.transform.position.x, this.transform.position.y);
	}
}
