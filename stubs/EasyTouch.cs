// Stands in for EasyTouch (bare, for now).
using UnityEngine;

public class Gesture
{
	public GameObject pickObject;
	public Vector3 GetTouchToWordlPoint(float z, bool worldZ = false) { return Vector3.zero; }
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void DragStartHandler(Gesture gesture);
	public delegate void DragHandler(Gesture gesture);
	public delegate void DragEndHandler(Gesture gesture);
	public static event TouchStartHandler On_TouchStart;
	public static event TouchUpHandler On_TouchUp;
	public static event DragStartHandler On_DragStart;
	public static event DragHandler On_Drag;
	public static event DragEndHandler On_DragEnd;
}

public class EasyButton : MonoBehaviour
{
	public delegate void ButtonUpHandler(string buttonName);
	public static event ButtonUpHandler On_ButtonUp;
}
