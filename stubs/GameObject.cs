// Stands in for the Unity engine: GameObject and its components, SendMessage and the component
// shortcuts (renderer, collider, audio) the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>A prefab is no part of the scene: it gets no calls and no ray finds it.</summary>
		internal bool prefab;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			var t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (register) Engine.Added(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.active) return false;
				}
				return !destroyed && !prefab;
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the components a [RequireComponent] names first; while the game runs the new one gets Awake and OnEnable at once.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		/// <summary>OnEnable and OnDisable come on the switch; an inactive object gets no calls.</summary>
		public void SetActive(bool value)
		{
			if (value == active) return;
			active = value;
			Engine.Switched(this);
		}

		/// <summary>The first active object of the scene with that name.</summary>
		public static GameObject Find(string name) { return Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		/// <summary>
		/// Calls the named method, public or private, declared in the class or a base class, on
		/// every script of the object; logs an error where none has it, unless told not to.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(b.GetType(), methodName);
				if (m == null || b.destroyed) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { value == null ? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) : Convert(value, ps[0].ParameterType) };
				Engine.Invoke(b, m, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		static object Convert(object value, Type type)
		{
			if (type.IsInstanceOfType(value) || !(value is IConvertible)) return value;
			return System.Convert.ChangeType(value, type);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public AudioSource audio { get { return owner.audio; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
	}

	/// <summary>A component that can be switched on and off.</summary>
	public class Behaviour : Component
	{
		internal bool enabledSelf = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (value == enabledSelf) return;
				enabledSelf = value;
				Engine.Switched(owner);
			}
		}
	}
}
