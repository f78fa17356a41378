/*
 * Places shadows over the plant in two rounds. Two stacked lights shake the flower and set its
 * icon to the fifty percent band. A third light reaches the limit, kills the plant and blackens
 * the icon, and once popPlant is raised the fail buttons show.
 */
using UnityEngine;
using Xunit;

/// <summary>Each placement counts the shadows stacked over a plant; a change shakes it and updates its icon, the limit kills it.</summary>
public class PlantShadowTests
{
	[Fact]
	public void ShadowChangesShakeThePlantAndTheLimitKillsIt()
	{
		LevelScene scene = LevelScene.Build();
		Engine.Load();
		Engine.Run(0.5f);
		GameObject flower = scene.plant.flower, icon = scene.plant.icon;
		Vector3 home = flower.transform.position;

		Play.Lights(-60, -100, 120, 2);
		ManagerValues.BranchPlaced(-130, -100, 90, 2, 1f, -70);
		Engine.Run(0.1f);
		Assert.NotEqual(home, flower.transform.position);
		Assert.Equal("FiftyPercent", icon.renderer.material.mainTexture.name);
		Engine.Run(1f);
		Assert.Equal(home, flower.transform.position);
		Assert.False(ManagerValues.aPlantDied);

		Play.Lights(-60, 0, 120, 1);
		ManagerValues.BranchPlaced(-130, 0, 90, 2, 1f, -70);
		Engine.Run(0.1f);
		Assert.True(ManagerValues.aPlantDied);
		Assert.Equal("FullBlack", icon.renderer.material.mainTexture.name);
		Assert.Equal(0.5f, icon.renderer.material.GetColor("_TintColor").a);

		// popPlant is static, so it is cleared again at the end to keep it from reaching later
		// tests.
		ManagerValues.popPlant = true;
		Engine.Run(2.5f);
		Assert.True(ManagerValues.showFailButtons);
		Assert.False(flower.activeSelf);
		Assert.True(scene.plant.popParticles.isPlaying);
		ManagerValues.popPlant = false;
	}
}
