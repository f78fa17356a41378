// Stands in for the Unity engine: box colliders, raycasts and triggers; the camera; the pointer and
// keys the host feeds, with the OnMouse messages they give; and GUI buttons.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The world-space box that holds the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>How far along the ray (a unit direction) it enters; false when it misses or holds the origin.</summary>
		internal virtual bool Cast(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0;
			return false;
		}

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	/// <summary>A box of size about center, in local units, turned, moved and scaled with its transform.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint(corner);
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal override bool Cast(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0;
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformVector(direction);
			Vector3 half = size * 0.5f;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
			if (Mathf.Abs(o.x) <= half.x && Mathf.Abs(o.y) <= half.y && Mathf.Abs(o.z) <= half.z) return false;
			float near = float.MinValue, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ds[i]) < 1e-9f)
				{
					if (Mathf.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || near < 0) return false;
			distance = near;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Colliders()
		{
			return Engine.Objects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
		}

		/// <summary>The nearest hit along the ray among the live colliders on the mask's layers.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Cast(origin, dir, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { collider = c, point = origin + dir * d, distance = d };
				}
			}
			return found;
		}

		internal static void Reset() { touching.Clear(); }

		/// <summary>
		/// After each fixed step: two colliders, one at least a trigger, that begin to overlap send
		/// OnTriggerEnter(other) to each side's object and the objects above it.
		/// </summary>
		internal static void Step()
		{
			var now = new HashSet<(Collider, Collider)>();
			var all = Colliders().Select(c => (collider: c, bounds: c.bounds)).ToList();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if ((all[i].collider.isTrigger || all[j].collider.isTrigger) && all[i].bounds.Intersects(all[j].bounds)) now.Add((all[i].collider, all[j].collider));
				}
			}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
			{
				Enter(pair.Item1, pair.Item2);
				Enter(pair.Item2, pair.Item1);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Enter(Collider self, Collider other)
		{
			for (Transform t = self.transform; t != null; t = t.parent) Engine.Send(t.gameObject, "OnTriggerEnter", other);
		}
	}

	/// <summary>Orthographic, one world unit a screen pixel, the screen's centre on the camera, looking along +z.</summary>
	public class Camera : Behaviour
	{
		/// <summary>The live camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.Objects().Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>A screen point in pixels to the world; z is the distance from the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + position.x - Screen.width * 0.5f, p.y + position.y - Screen.height * 0.5f, p.z + position.z);
		}
	}

	public static class Input
	{
		static readonly HashSet<string> keysDown = new HashSet<string>();
		static bool held, pressed, released, placed;
		static Collider hovered;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }

		public static bool GetMouseButton(int button) { return button == 0 && held; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

		/// <summary>The host presses a key for the next frame.</summary>
		public static void HostKey(string name) { keysDown.Add(name); }

		/// <summary>The host moves the pointer, in screen pixels, and presses or releases it.</summary>
		public static void HostPointer(float x, float y, bool down)
		{
			mousePosition = new Vector3(x, y, 0);
			placed = true;
			if (down && !held) pressed = true;
			if (!down && held) released = true;
			held = down;
		}

		/// <summary>The first collider under the pointer, cast from the camera; null when none.</summary>
		internal static Collider UnderPointer(int layerMask)
		{
			Camera camera = Camera.main;
			if (!placed || !camera) return null;
			RaycastHit hit;
			return Physics.Raycast(camera.ScreenToWorldPoint(mousePosition), Vector3.forward, out hit, float.MaxValue, layerMask) ? hit.collider : null;
		}

		/// <summary>OnMouseEnter when the collider under the pointer changes, OnMouseOver each frame it stays, OnMouseExit when it goes.</summary>
		internal static void SendPointerMessages()
		{
			Collider now = UnderPointer(~(1 << 2));
			if (hovered != now && hovered) Engine.Send(hovered.gameObject, "OnMouseExit", null);
			if (now && hovered != now) Engine.Send(now.gameObject, "OnMouseEnter", null);
			else if (now) Engine.Send(now.gameObject, "OnMouseOver", null);
			hovered = now;
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			pressed = released = false;
		}

		internal static void Reset()
		{
			EndFrame();
			held = placed = false;
			hovered = null;
			mousePosition = Vector3.zero;
		}
	}

	public static class GUI
	{
		/// <summary>True on the frame the pointer is released inside the rect, counted from the screen's top left.</summary>
		public static bool Button(Rect position, string text)
		{
			Vector3 p = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(p.x, Screen.height - p.y));
		}
	}
}
