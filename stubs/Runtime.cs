// Stands in for the Unity engine: Time, Screen, Debug, Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The frame's time; inside FixedUpdate, the fixed step.</summary>
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	/// <summary>The screen's size in pixels, set by the host.</summary>
	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public enum LogType { Error, Log, Exception }

	/// <summary>The log goes to standard output and to whoever listens on Application.logMessageReceived.</summary>
	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }

		public static void LogError(object message) { Write(message, LogType.Error); }

		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Logged(text, type);
		}
	}

	public static class Application
	{
		static string data;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>The name of the level the host loaded.</summary>
		public static string loadedLevelName { get; internal set; }

		/// <summary>The game's data folder, made if missing: Data beside the program unless the host names another.</summary>
		public static string dataPath
		{
			get
			{
				string path = data ?? Path.Combine(AppContext.BaseDirectory, "Data");
				Directory.CreateDirectory(path);
				return path;
			}
			set { data = value; }
		}

		internal static void Logged(string text, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(text, "", type);
		}
	}

	/// <summary>Kept in a file in the data folder, so what is saved outlives the run.</summary>
	public static class PlayerPrefs
	{
		static string File { get { return Path.Combine(Application.dataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Read()
		{
			if (!System.IO.File.Exists(File)) return new Dictionary<string, string>();
			return System.IO.File.ReadAllLines(File).Where(l => l.Contains('\t'))
				.ToDictionary(l => l.Substring(0, l.IndexOf('\t')), l => l.Substring(l.IndexOf('\t') + 1));
		}

		public static bool HasKey(string key) { return Read().ContainsKey(key); }

		public static string GetString(string key) { return Read().TryGetValue(key, out string v) ? v : ""; }

		public static void SetString(string key, string value)
		{
			var all = Read();
			all[key] = value;
			System.IO.File.WriteAllLines(File, all.Select(p => p.Key + "\t" + p.Value));
		}

		public static void DeleteAll() { System.IO.File.Delete(File); }
	}
}
