/*
 * Drives a mushroom's growth through placement checks. Each round stacks light colliders over a
 * spot and reports a branch placement, and the mushroom grows by a step for each change until it
 * reaches full size. At full size it glows, sparkles and plays its glow sound, and the nearby
 * plant's sun icon returns to full brightness. The tutorial mushroom starts larger and needs only
 * two changes.
 */
using UnityEngine;
using Xunit;

/// <summary>Shadow over a mushroom grows it in steps; when full it glows and clears the shadow of a plant nearby.</summary>
public class MushroomTests
{
	/// <summary>Light colliders as a placed piece leaves them (layer 9, the plants' depth) above x, then the check a placed piece asks for.</summary>
	static void Shade(float x, float width, int count)
	{
		Play.Lights(x, -100, width, count);
		ManagerValues.BranchPlaced(x - 70, -100, 90, 1, 1f, x);
		Engine.Run(0.5f);
	}

	[Fact]
	public void ShadowGrowsTheMushroomAndItsGlowClearsTheNearbyPlant()
	{
		LevelScene scene = LevelScene.Build();
		MushroomControl mushroom = scene.mushroom;
		// Puts the mushroom at the same depth as the lights that Play.Lights creates, so they
		// overlap it.
		mushroom.transform.position = new Vector3(60, -250, ManagerValues.plantZaxis);
		Engine.Load();
		Engine.Run(0.5f);
		GameObject icon = scene.plant.icon;
		Assert.Equal(0.5f, mushroom.ScaleMaster.transform.localScale.x);

		// Shades only the plant at x -60; the mushroom at x 60 is untouched, so it neither grows
		// nor sparkles.
		Shade(-60, 80, 1);
		Assert.Equal("ThirtyPercent", icon.renderer.material.mainTexture.name);
		Assert.False(mushroom.scaleSparkle.isPlaying);

		using (var log = new LogCapture())
		{
			Shade(60, 40, 1);
			// One shadow takes the scale from 0.5 to 0.625, a step of 0.125, compared to three
			// decimals.
			Assert.Equal(0.625f, mushroom.ScaleMaster.transform.localScale.x, 3);
			Assert.True(mushroom.scaleSparkle.isPlaying);
			Assert.True(log.Has("Sound: MushroomChimes"));
			Assert.False(mushroom.glow.activeSelf);
			Assert.False(log.Has("Sound: MushroomGlow"));

			// Two stacked lights this time bring it to 1, the full size that triggers the glow.
			Shade(60, 40, 2);
			Assert.Equal(1f, mushroom.ScaleMaster.transform.localScale.x, 3);
			Assert.True(mushroom.glow.activeSelf);
			Assert.True(mushroom.finishedSparkle.isPlaying);
			Assert.True(log.Has("Sound: MushroomGlow"));
		}
		Assert.Equal("FullBright", icon.renderer.material.mainTexture.name);
		Assert.True(scene.plant.mushroomParticles.isPlaying);
	}

	[Fact]
	public void TheTutorialMushroomFinishesOnTheSecondChange()
	{
		LevelScene.Build();
		GameObject o = LevelScene.Obj("TutMushroom", null, 300, -250, ManagerValues.plantZaxis);
		LevelScene.Box(o, 40, 40);
		var mushroom = o.AddComponent<TutMushroomControl>();
		mushroom.ScaleMaster = LevelScene.Obj("ScaleMaster", o, 0, 0, 0);
		mushroom.mushroom = LevelScene.Visual("MushroomVisual", mushroom.ScaleMaster, 0, 0);
		mushroom.glow = LevelScene.Visual("MushroomGlow", o, 0, 0);
		mushroom.shadowSparkle = LevelScene.Obj("ShadowSparkle", o, 0, 0, 0).AddComponent<ParticleSystem>();
		mushroom.scaleSparkle = LevelScene.Obj("ScaleSparkle", o, 0, 0, 0).AddComponent<ParticleSystem>();
		mushroom.finishedSparkle = LevelScene.Obj("FinishedSparkle", o, 0, 0, 0).AddComponent<ParticleSystem>();
		Engine.Load();
		Engine.Run(0.5f);

		using (var log = new LogCapture())
		{
			Shade(300, 40, 1);
			Assert.Equal(0.875f, mushroom.ScaleMaster.transform.localScale.x, 3);
			Assert.True(log.Has("Sound: MushroomChimes"));
			Assert.False(mushroom.glow.activeSelf);

			// No new light is added; the light from the first round still stands, and this second
			// placement check alone finishes the mushroom.
			ManagerValues.BranchPlaced(230, -100, 90, 1, 1f, 300);
			Engine.Run(0.5f);
			Assert.Equal(1f, mushroom.ScaleMaster.transform.localScale.x, 3);
			Assert.True(mushroom.glow.activeSelf);
			Assert.True(mushroom.finishedSparkle.isPlaying);
			Assert.True(log.Has("Sound: MushroomGlow"));
		}
	}
}
