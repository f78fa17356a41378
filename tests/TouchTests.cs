/*
 * A pointer pressed and released inside a button's screen rectangle must log the button's name
 * once; a release outside the button logs nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>ButtonUpLogger logs the name of each EasyButton the pointer is released over.</summary>
public class TouchTests
{
	[Fact]
	public void ReleaseOverAButtonLogsItsName()
	{
		Engine.Reset();
		var play = new GameObject("Play");
		play.AddComponent<EasyButton>().screenRect = new Rect(100, 100, 200, 80);
		new GameObject("Logger").AddComponent<ButtonUpLogger>();
		Engine.Load();
		var log = new List<string>();
		Application.LogCallback collect = (text, stack, type) => log.Add(text);
		Application.logMessageReceived += collect;
		try
		{
			// Inside Rect(100, 100, 200, 80), which spans x 100 to 300 and y 100 to 180.
			Input.HostPointer(150, 120, true);
			Engine.Frame();
			Input.HostPointer(150, 120, false);
			Engine.Frame();
			Assert.Equal(new[] { "Play" }, log);

			// Outside the rectangle, so the log keeps its single entry.
			Input.HostPointer(500, 400, true);
			Engine.Frame();
			Input.HostPointer(500, 400, false);
			Engine.Frame();
			Assert.Single(log);
		}
		finally
		{
			Application.logMessageReceived -= collect;
		}
	}
}
