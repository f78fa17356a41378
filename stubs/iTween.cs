// Stands in for iTween, the outside tweening library: a tween moves, scales or counts a value over
// its time with an easing and then sends its completion; PutOnPath puts an object on a smooth curve
// through points. Our own code, written from the calls in src/ and only what they use. Each tween
// is an iTween component on the tweened object, so it waits while the object is inactive and ends
// with it.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { MoveTo, MoveBy, ScaleTo, ValueTo, Shake }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	string ease;
	bool begun;
	/// <summary>Where a move or scale starts and ends; a shake's rest point and amount.</summary>
	Vector3 start, end;
	float from, to;

	/// <summary>Pairs of key and value; keys are looked up in any capitalisation.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>To the world `position`, or to the given x, y, z with the others kept.</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }

	/// <summary>By the given x, y, z along the object's own axes, in world units.</summary>
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }

	/// <summary>localScale to `scale`, or to the given x, y, z with the others kept.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }

	/// <summary>Sets the given scale at once and tweens back to the scale the object had.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 had = target.transform.localScale;
		target.transform.localScale = args.Contains("scale") ? (Vector3)args["scale"] : Axes(args, had);
		args["scale"] = had;
		Launch(target, Kind.ScaleTo, args);
	}

	/// <summary>Counts from `from` to `to`, sending `onupdate` with the value each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.ValueTo, args); }

	/// <summary>A random offset within ± the given x, y, z each frame, shrinking to nothing; ends where it started.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }

	/// <summary>Ends the object's tweens at once, where they are.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.components.OfType<iTween>().ToList())
		{
			t.enabled = false;
			Destroy(t);
		}
	}

	/// <summary>Puts the object on a Catmull-Rom curve through the points: the first at 0, the last at 1.</summary>
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		int segments = path.Length - 1;
		float u = Mathf.Clamp01(percent) * segments;
		int i = Math.Min((int)u, segments - 1);
		float t = u - i;
		Vector3 p1 = path[i], p2 = path[i + 1];
		// The ends get a mirrored point beyond them, so the curve leaves and meets them straight.
		Vector3 p0 = i > 0 ? path[i - 1] : 2f * p1 - p2;
		Vector3 p3 = i + 2 < path.Length ? path[i + 2] : 2f * p2 - p1;
		target.transform.position = 0.5f * (2f * p1 + (p2 - p0) * t
			+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
			+ (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		PutOnPath(target, path.Select(p => p.position).ToArray(), percent);
	}

	/// <summary>Only the editor draws paths; nothing at run time.</summary>
	public static void DrawPath(Transform[] path) { }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.ease = args.Contains("easetype") ? ((string)args["easetype"]).ToLowerInvariant() : "linear";
		if (t.delay <= 0f) t.Begin();
	}

	/// <summary>The given x, y, z; the others kept.</summary>
	static Vector3 Axes(Hashtable args, Vector3 kept)
	{
		return new Vector3(Number(args, "x", kept.x), Number(args, "y", kept.y), Number(args, "z", kept.z));
	}

	static float Number(Hashtable args, string key, float otherwise)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	/// <summary>Reads what the tween starts from: after its delay.</summary>
	void Begin()
	{
		begun = true;
		switch (kind)
		{
			case Kind.MoveTo:
				start = transform.position;
				end = args.Contains("position") ? (Vector3)args["position"] : Axes(args, start);
				break;
			case Kind.MoveBy:
				// Kept in the parent's space, so the move rides along when the parent moves.
				start = transform.localPosition;
				Vector3 by = transform.rotation * Axes(args, Vector3.zero);
				end = start + (transform.parent == null ? by : transform.parent.InverseTransformVector(by));
				break;
			case Kind.ScaleTo:
				start = transform.localScale;
				end = args.Contains("scale") ? (Vector3)args["scale"] : Axes(args, start);
				break;
			case Kind.ValueTo:
				from = Convert.ToSingle(args["from"]);
				to = Convert.ToSingle(args["to"]);
				break;
			case Kind.Shake:
				start = transform.position;
				// A shake over a running one shakes about the same rest point.
				foreach (iTween other in gameObject.components.OfType<iTween>())
				{
					if (other != this && other.kind == Kind.Shake && other.begun && other.enabled) start = other.start;
				}
				end = Axes(args, Vector3.zero);
				break;
		}
	}

	void Update()
	{
		if (!begun)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
			elapsed = -delay;
		}
		else
		{
			elapsed += Time.deltaTime;
		}
		bool last = elapsed >= time;
		float t = last ? 1f : elapsed / time;
		float e = Ease(t);
		switch (kind)
		{
			case Kind.MoveTo:
				transform.position = last ? end : Vector3.Lerp(start, end, e);
				break;
			case Kind.MoveBy:
				transform.localPosition = last ? end : Vector3.Lerp(start, end, e);
				break;
			case Kind.ScaleTo:
				transform.localScale = last ? end : Vector3.Lerp(start, end, e);
				break;
			case Kind.ValueTo:
				if (args.Contains("onupdate")) gameObject.SendMessage((string)args["onupdate"], last ? to : from + (to - from) * e);
				break;
			case Kind.Shake:
				float left = 1f - t;
				transform.position = last ? start : start + new Vector3(Jitter(end.x * left), Jitter(end.y * left), Jitter(end.z * left));
				break;
		}
		if (!last) return;
		Destroy(this);
		if (args.Contains("oncomplete"))
		{
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Jitter(float amount) { return amount == 0f ? 0f : UnityEngine.Random.Range(-amount, amount); }

	float Ease(float t)
	{
		switch (ease)
		{
			case "easeinsine": return 1f - (float)Math.Cos(t * Math.PI / 2);
			case "easeoutsine": return (float)Math.Sin(t * Math.PI / 2);
			case "easeinquad": return t * t;
			case "easeoutquad": return t * (2f - t);
			case "easeinoutquad": return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case "easeoutcubic": return 1f - (1f - t) * (1f - t) * (1f - t);
			case "easeoutback":
				const float s = 1.70158f;
				float u = t - 1f;
				return 1f + (s + 1f) * u * u * u + s * u * u;
			default: return t;
		}
	}
}
