// Stands in for iTween (bare, for now).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash(params object[] args) { var h = new Hashtable(); for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1]; return h; }
	public static void MoveTo(GameObject target, Hashtable args) { }
	public static void MoveBy(GameObject target, Hashtable args) { }
	public static void ScaleTo(GameObject target, Hashtable args) { }
	public static void ScaleFrom(GameObject target, Hashtable args) { }
	public static void ValueTo(GameObject target, Hashtable args) { }
	public static void ShakePosition(GameObject target, Hashtable args) { }
	public static void Stop(GameObject target) { }
	public static void PutOnPath(GameObject target, Vector3[] path, float percent) { }
	public static void PutOnPath(GameObject target, Transform[] path, float percent) { }
	public static void DrawPath(Transform[] path) { }
}
