/*
 * Pressing F9 must leave exactly one screenshot, with the expected name prefix and "_0" suffix, in
 * the folder above the data path, and the file must start with the eight header bytes listed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>F9 writes a PNG of the frame beside the data folder.</summary>
public class ScreenshotTests
{
	[Fact]
	public void F9WritesAPngBesideTheDataFolder()
	{
		string root = Path.Combine(Path.GetTempPath(), "screenshot-test");
		if (Directory.Exists(root)) Directory.Delete(root, true);
		// Points the data path into a temporary folder so the file lands there; it is cleared
		// again afterwards.
		Application.dataPath = Path.Combine(root, "Data");
		try
		{
			Engine.Reset();
			new GameObject("Managers").AddComponent<ManagerValues>();
			Engine.Load();
			Input.HostKey("f9");
			Engine.Run(0.1f);
			string shot = Directory.GetFiles(root, "LTBL_Screenshot_*_0.png").Single();
			Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(shot).Take(8));
		}
		finally
		{
			Application.dataPath = null;
		}
	}
}
