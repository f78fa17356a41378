// Stands in for the Unity engine: Transform, a parent/child hierarchy where position, rotation
// and scale compose as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			internal set { parentTransform = value; }
		}

		/// <summary>Hangs this under parent; with worldPositionStays the world pose is kept.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				rotation = r;
				position = p;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>A local point in world space, through every parent.</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? q : parentTransform.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			return Unscale(Quaternion.Inverse(localRotation) * (q - localPosition));
		}

		/// <summary>A world vector in local units: turned back and divided by the scale.</summary>
		public Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 q = parentTransform == null ? v : parentTransform.InverseTransformVector(v);
			return Unscale(Quaternion.Inverse(localRotation) * q);
		}

		Vector3 Unscale(Vector3 v) { return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }

		/// <summary>Turns the object about axis through point, moving and turning it.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
