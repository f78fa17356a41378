using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>What a player does in the tests: takes the slot-1 piece and drops it, as the example's pointer commands do.</summary>
public static class Play
{
	/// <summary>The piece in slot 1, the one that can be dragged.</summary>
	public static TreatAttach Current()
	{
		return Engine.Objects().Select(o => o.GetComponent<TreatAttach>()).Single(p => p && p.isCurrentPiece);
	}

	static Vector3 Screen(Vector3 world) { return new Vector3(world.x + UnityEngine.Screen.width / 2, world.y + UnityEngine.Screen.height / 2, 0); }

	/// <summary>Presses the slot-1 piece and holds it until it has grown to full size.</summary>
	public static TreatAttach Take()
	{
		TreatAttach piece = Current();
		Vector3 at = Screen(piece.transform.position);
		LevelScene.Press(at.x, at.y);
		Engine.Run(0.3f);
		return piece;
	}

	/// <summary>Drags the held piece until its connector lies on the world point, correcting as a finger would, then waits a moment.</summary>
	public static void DragConnectorTo(TreatAttach piece, Vector3 world)
	{
		for (int i = 0; i < 3; i++)
		{
			Vector3 miss = world - piece.parentConnector.transform.position;
			LevelScene.Glide(Input.mousePosition.x + miss.x, Input.mousePosition.y + miss.y);
		}
		Engine.Run(0.1f);
	}

	/// <summary>Takes the slot-1 piece, drops its connector on the world point and lets the queue slide.</summary>
	public static TreatAttach Place(Vector3 world)
	{
		TreatAttach piece = Take();
		DragConnectorTo(piece, world);
		LevelScene.Release();
		Engine.Run(1.5f);
		return piece;
	}

	/// <summary>The pieces waiting in the queue, slot 1 first.</summary>
	public static List<TreatAttach> Queue()
	{
		return Engine.Objects().Select(o => o.GetComponent<TreatAttach>())
			.Where(p => p && p.gameObject.activeInHierarchy && p.outline.activeSelf)
			.OrderBy(p => p.transform.position.y).ToList();
	}

	/// <summary>Light colliders as a placed piece leaves them: on layer 9 at the plants' depth, stacked 30 apart from y.</summary>
	public static GameObject[] Lights(float x, float y, float width, int count)
	{
		var lights = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			lights[i] = LevelScene.Obj("Light", null, x, y + 30 * i, ManagerValues.plantZaxis);
			lights[i].layer = LevelScene.Light;
			LevelScene.Box(lights[i], width, 20);
		}
		return lights;
	}

	/// <summary>A point on a connector collider, in front of it.</summary>
	public static Vector3 On(GameObject connector, float dy = 0)
	{
		Vector3 c = connector.GetComponent<Collider>().bounds.center;
		return new Vector3(c.x, c.y + dy, c.z);
	}
}

/// <summary>Collects the log while it lives.</summary>
public sealed class LogCapture : IDisposable
{
	public readonly List<string> lines = new List<string>();

	public LogCapture() { Application.logMessageReceived += Collect; }

	void Collect(string text, string stack, LogType type) { lines.Add(text); }

	public bool Has(string line) { return lines.Contains(line); }

	public void Dispose() { Application.logMessageReceived -= Collect; }
}
