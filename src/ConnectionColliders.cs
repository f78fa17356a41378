using UnityEngine;

/// <summary>
/// Sits on the tree's and placed pieces' connector colliders; TreatAttach and BranchAttach read
/// these to decide whether a piece fits where its connector points.
/// </summary>
public class ConnectionColliders : MonoBehaviour {

	// Angle, in degrees, square to the surface this collider lies on.
	public float colliderPerpendicular;

	// How thick a connector this collider can hold.
	public float colliderSize;

	// Angle, in degrees, of the piece this collider belongs to.
	public int colliderAngle;
}
