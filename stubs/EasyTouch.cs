// Stands in for EasyTouch with its EasyButton and Gesture: our own small version, written from the
// scripts that call it. One pointer (the engine stand-in's mouse) becomes touch, drag and button
// events; no multi-touch, twist or pinch.
using UnityEngine;

/// <summary>One touch: what it picked at the press and where the pointer is now.</summary>
public class Gesture
{
	public GameObject pickObject;
	/// <summary>The pointer in screen pixels, origin bottom-left.</summary>
	public Vector2 position;

	/// <summary>The world point under the pointer at world depth z (the callers pass world depths, so worldZ changes nothing).</summary>
	public Vector3 GetTouchToWordlPoint(float z, bool worldZ = false)
	{
		Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
		return new Vector3(p.x, p.y, z);
	}
}

/// <summary>Put one in the scene: each frame it turns the pointer into touch and drag events.</summary>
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

	/// <summary>The layers a press can pick.</summary>
	public int pickLayers = ~0;

	Gesture touch;
	bool dragging;

	void Update()
	{
		Vector2 now = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (Input.GetMouseButtonDown(0))
		{
			Collider picked = Input.UnderPointer(pickLayers);
			touch = new Gesture { pickObject = picked ? picked.gameObject : null, position = now };
			dragging = false;
			if (On_TouchStart != null) On_TouchStart(touch);
		}
		if (touch == null) return;
		if (Input.GetMouseButton(0) && (now.x != touch.position.x || now.y != touch.position.y))
		{
			touch.position = now;
			if (!dragging)
			{
				dragging = true;
				if (On_DragStart != null) On_DragStart(touch);
			}
			if (On_Drag != null) On_Drag(touch);
		}
		if (Input.GetMouseButtonUp(0))
		{
			touch.position = now;
			if (dragging && On_DragEnd != null) On_DragEnd(touch);
			if (On_TouchUp != null) On_TouchUp(touch);
			touch = null;
		}
	}
}

/// <summary>A screen button: releasing the pointer inside its rect raises On_ButtonUp with its GameObject's name.</summary>
public class EasyButton : MonoBehaviour
{
	public delegate void ButtonUpHandler(string buttonName);
	public static event ButtonUpHandler On_ButtonUp;

	/// <summary>In screen pixels, origin bottom-left.</summary>
	public Rect screenRect;

	void Update()
	{
		if (Input.GetMouseButtonUp(0) && screenRect.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y)) && On_ButtonUp != null)
			On_ButtonUp(gameObject.name);
	}
}
