// Stands in for the Unity engine: the player loop, and the host's side of it. A host program
// builds a scene in code (GameObjects, components, inspector fields), calls Load as Unity loads a
// scene, then steps frames; it sets the screen, the scene's name and the frame time, and Reset
// clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool playing;
		static float fixedTime;

		/// <summary>Seconds per frame; 60 frames a second unless the host says otherwise.</summary>
		public static float frameTime = 1f / 60f;

		/// <summary>Clears the scene (its scripts get OnDisable and OnDestroy) and sets the screen and the scene's name.</summary>
		public static void Reset(int screenWidth = 1024, int screenHeight = 600, string sceneName = "")
		{
			foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
			objects.Clear();
			doomed.Clear();
			coroutines.Clear();
			playing = false;
			Time.time = fixedTime = 0f;
			Time.deltaTime = frameTime;
			Screen.width = screenWidth;
			Screen.height = screenHeight;
			Application.loadedLevelName = sceneName;
			Input.Reset();
			Physics.Reset();
		}

		/// <summary>Takes an object and its children out of the scene: a prefab for Instantiate, which gets no calls.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			foreach (GameObject g in Tree(root)) g.prefab = true;
			return root;
		}

		/// <summary>The scene is loaded: its active scripts get Awake and OnEnable; Start comes before their first update.</summary>
		public static void Load()
		{
			playing = true;
			foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToList()) Switched(g);
		}

		/// <summary>Runs frames for that many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += frameTime) Frame();
		}

		/// <summary>
		/// One frame: Start where due, FixedUpdate in fixed 0.02 s steps with the triggers after
		/// each, the pointer's messages, Update, coroutines, OnGUI, end-of-frame coroutines, then
		/// what was destroyed goes.
		/// </summary>
		public static void Frame()
		{
			if (!playing) Load();
			Time.time += frameTime;
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Step();
			}
			Time.deltaTime = frameTime;
			Input.SendPointerMessages();
			Call("Update");
			Resume(false);
			Call("OnGUI");
			Resume(true);
			foreach (Object o in doomed.ToList()) DestroyNow(o);
			doomed.Clear();
			Input.EndFrame();
		}

		/// <summary>The scene's live objects.</summary>
		public static IEnumerable<GameObject> Objects() { return objects.Where(o => !o.prefab && !o.destroyed).ToList(); }

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
			{
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
			}
		}

		static IEnumerable<MonoBehaviour> Scripts(GameObject root) { return Tree(root).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabledSelf && b.gameObject.activeInHierarchy; }

		static void Call(string message)
		{
			foreach (MonoBehaviour b in objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()))
			{
				if (!Live(b) || !b.awoken) continue;
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
				if (Live(b)) Send(b, message);
			}
		}

		static void Resume(bool endOfFrame)
		{
			coroutines.RemoveAll(c => !c.Alive);
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.Alive && c.Ready(endOfFrame)) c.Step();
			}
		}

		/// <summary>A new object or component: it joins the scene; while the game runs its scripts wake at once.</summary>
		internal static void Added(Object o)
		{
			if (o is GameObject)
			{
				var g = (GameObject)o;
				if (!objects.Contains(g)) objects.AddRange(Tree(g));
				if (!g.prefab) Switched(g);
			}
			else if (o is MonoBehaviour)
			{
				Switched(((MonoBehaviour)o).gameObject);
			}
		}

		/// <summary>After an activation change under root: Awake where first active, OnEnable or OnDisable where it changed.</summary>
		internal static void Switched(GameObject root)
		{
			if (!playing) return;
			foreach (MonoBehaviour b in Scripts(root))
			{
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					Send(b, "Awake");
				}
				bool live = Live(b) && b.awoken;
				if (live && !b.enabledCalled)
				{
					b.enabledCalled = true;
					Send(b, "OnEnable");
				}
				else if (!live && b.enabledCalled)
				{
					b.enabledCalled = false;
					Send(b, "OnDisable");
				}
			}
		}

		internal static void DestroyLater(Object o)
		{
			if (o == null) return;
			if (playing) doomed.Add(o);
			else DestroyNow(o);
		}

		static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject g = o as GameObject;
			IEnumerable<MonoBehaviour> scripts = g != null ? Scripts(g) : (o is MonoBehaviour ? new[] { (MonoBehaviour)o } : new MonoBehaviour[0]);
			foreach (MonoBehaviour b in scripts)
			{
				if (b.enabledCalled)
				{
					b.enabledCalled = false;
					Send(b, "OnDisable");
				}
				if (b.awoken) Send(b, "OnDestroy");
				b.destroyed = true;
			}
			if (g != null)
			{
				foreach (GameObject d in Tree(g).ToList())
				{
					foreach (Component c in d.components) c.destroyed = true;
					d.destroyed = true;
					objects.Remove(d);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			}
			else if (o is Component)
			{
				o.destroyed = true;
				((Component)o).gameObject.components.Remove((Component)o);
			}
			o.destroyed = true;
		}

		/// <summary>Sends OnApplicationQuit to the scene's scripts, as Unity does when the player quits.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())) Send(b, "OnApplicationQuit");
		}

		/// <summary>The named method, public or private, declared in the class or the nearest base class that has it.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			}
			methods[key] = found;
			return found;
		}

		static void Send(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m != null && m.GetParameters().Length == 0) Invoke(b, m, null);
		}

		internal static void Send(GameObject g, string message, object argument)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = FindMethod(b.GetType(), message);
				if (m != null && Live(b)) Invoke(b, m, m.GetParameters().Length == 1 ? new[] { argument } : null);
			}
		}

		/// <summary>An IEnumerator result runs as a coroutine; an error in a script is logged and the frame goes on, as in Unity.</summary>
		internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(b, args) as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
