using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for one level: builds its scene, steps the frames at 60 a second and
/// feeds the pointer from commands on standard input, one a line, in screen pixels:
/// down x y, move x y, up, wait seconds, key name, quit. Arguments: the level's name and the
/// random seed.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string level = args.Length > 0 ? args[0] : "GameLevel05";
		int seed = args.Length > 1 ? int.Parse(args[1]) : 5;
		LevelScene scene = LevelScene.Build(level, seed);
		foreach (GameObject tree in new[] { scene.treeRight, scene.treeLeft, scene.treeCrown })
		{
			Bounds b = tree.GetComponent<Collider>().bounds;
			Console.WriteLine("connector {0} (perpendicular {1}): screen x {2}..{3}, y {4}..{5}", tree.name,
				tree.GetComponent<ConnectionColliders>().colliderPerpendicular, Screen.width / 2 + b.min.x, Screen.width / 2 + b.max.x,
				Screen.height / 2 + b.min.y, Screen.height / 2 + b.max.y);
		}
		Engine.Load();
		Engine.Frame();
		Show();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
			case "down":
				LevelScene.Press(Number(words[1]), Number(words[2]));
				break;
			case "move":
				LevelScene.Glide(Number(words[1]), Number(words[2]));
				break;
			case "up":
				LevelScene.Release();
				break;
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "key":
				Input.HostKey(words[1]);
				Engine.Frame();
				break;
			case "quit":
				Engine.Quit();
				return;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				continue;
			}
			Show();
		}
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	/// <summary>The renderer's plain stand-in: the queue from slot 1 up, the leaves, and how the level stands.</summary>
	static void Show()
	{
		var queue = Engine.Objects().Select(o => o.GetComponent<TreatAttach>())
			.Where(p => p && p.gameObject.activeInHierarchy && p.outline.activeSelf)
			.OrderBy(p => p.transform.position.y).ToList();
		string slots = string.Join(", ", queue.Select((p, i) => string.Format("{0} {1} ({2:F0},{3:F0}) connector ({4:F0},{5:F0})", i + 1, p.name.Replace("(Clone)", ""),
			p.transform.position.x + Screen.width / 2, p.transform.position.y + Screen.height / 2,
			p.parentConnector.transform.position.x + Screen.width / 2, p.parentConnector.transform.position.y + Screen.height / 2)));
		Console.WriteLine("queue: {0} | leaves {1}/{2} | treeFinished {3} | aPlantDied {4} | highestLevelCompleted {5}",
			slots, ManagerValues.leafCount, ManagerValues.leavesRequired, ManagerValues.treeFinished, ManagerValues.aPlantDied,
			PlayerPrefs.HasKey("highestLevelCompleted") ? PlayerPrefs.GetString("highestLevelCompleted") : "none");
	}
}
