using UnityEngine;
using Xunit;

/// <summary>A tap on a plant's icon plays its note and shows the sun icon again; in tutorial 2 it finishes step 1.</summary>
public class IconTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TappingThePlantIconPlaysItsNoteAndShowsTheSunIcon(bool tutorial02)
	{
		LevelScene scene = LevelScene.Build();
		scene.values.showTutorial02 = tutorial02;
		scene.branches.tutBranches = scene.branches.limbs;
		Engine.Load();
		Engine.Run(4.5f);
		Material icon = scene.plant.icon.renderer.material;
		Assert.Equal(0f, icon.GetColor("_TintColor").a);

		using (var log = new LogCapture())
		{
			Vector3 at = scene.plant.iconCollision.transform.position;
			LevelScene.Press(at.x + Screen.width / 2, at.y + Screen.height / 2);
			LevelScene.Release();
			Engine.Run(0.25f);
			Assert.True(log.Has("Sound: Note03"));
			Assert.InRange(icon.GetColor("_TintColor").a, 0.1f, 0.4f);
			Engine.Run(0.35f);
			Assert.Equal(0.5f, icon.GetColor("_TintColor").a);
			Assert.Equal(tutorial02, ManagerValues.tut02step01finished);
		}
	}
}
