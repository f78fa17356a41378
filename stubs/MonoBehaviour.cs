// Stands in for the Unity engine: MonoBehaviour, the base of every script, and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>Starts the named IEnumerator method, public or private, of this script.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// A running coroutine: it resumes after the frame's Updates (yield null, a number or an
	/// elapsed WaitForSeconds) or at the frame's end (WaitForEndOfFrame), runs nested IEnumerators
	/// in place, and stops with its object's deactivation or destruction.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Alive { get { return !done && owner && owner.gameObject.activeInHierarchy; } }

		internal bool Ready(bool endOfFrame)
		{
			if (waitingFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done || !((Coroutine)waitingFor).Alive;
			return true;
		}

		internal void Step()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				waitingFor = top.Current;
				if (waitingFor is IEnumerator)
				{
					stack.Push((IEnumerator)waitingFor);
					continue;
				}
				if (waitingFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
				return;
			}
			done = true;
		}
	}
}
