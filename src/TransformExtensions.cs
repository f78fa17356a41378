using UnityEngine;

public static class TransformExtensions {

	/// <summary>
	/// Sets x of the world position alone, keeping y and z.
	/// </summary>
	public static void SetPositionX(this Transform transform, float x) {
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}
}
