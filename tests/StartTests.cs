/*
 * Runs the example program with standard input replaced by the commands in example/play.txt and
 * the output captured. It then expects the default level finished, GameLevel05 saved as the
 * highest completed level, and the final state printed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The example program plays the default level to the win from play.txt's commands.</summary>
public class StartTests
{
	[Fact]
	public void PlayTxtPlaysTheDefaultLevelToTheWinAndSavesIt()
	{
		string data = Path.Combine(Path.GetTempPath(), "start-test");
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "example", "play.txt"))) dir = Path.GetDirectoryName(dir);
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		var shown = new StringWriter();
		Application.dataPath = Path.Combine(data, "Data");
		try
		{
			PlayerPrefs.DeleteAll();
			Console.SetIn(new StringReader(File.ReadAllText(Path.Combine(dir, "example", "play.txt"))));
			Console.SetOut(shown);
			Program.Main(new string[0]);
			Assert.True(ManagerValues.treeFinished);
			Assert.Equal("GameLevel05", PlayerPrefs.GetString("highestLevelCompleted"));
			Assert.Contains("treeFinished True", shown.ToString());
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
			PlayerPrefs.DeleteAll();
			Application.dataPath = null;
			Directory.Delete(data, true);
		}
	}
}
