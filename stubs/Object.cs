// Stands in for the Unity engine: the base of every engine object, with Unity's null (a destroyed
// object equals null and converts to false), Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>Destroyed at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj) { Engine.DestroyLater(obj); }

		public static void DestroyObject(Object obj) { Destroy(obj); }

		/// <summary>
		/// Clones a GameObject (or a component's GameObject) with its children and components:
		/// public fields are copied, references into the cloned hierarchy are pointed at the clones,
		/// other references kept, private fields start at their initial values. While the game
		/// runs the clone gets Awake and OnEnable at once.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			Engine.Added(clone);
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, false);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.active = source.activeSelf;
			map[source] = clone;
			map[source.transform] = clone.transform;
			Transform t = clone.transform, s = source.transform;
			t.parent = parent;
			if (parent != null) parent.children.Add(t);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in s.children) CloneTree(child.gameObject, t, map);
			return clone;
		}

		/// <summary>
		/// Scripts keep their private fields at their initial values; the engine's own components
		/// carry all of their state, as Unity serialises it.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = !(from is MonoBehaviour);
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || engineType) && !f.IsNotSerialized) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour) ((Behaviour)to).enabledSelf = ((Behaviour)from).enabledSelf;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out Object c) ? c : o;
			Array array = value as Array;
			if (array != null && !array.GetType().GetElementType().IsValueType)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return array != null ? array.Clone() : value;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
