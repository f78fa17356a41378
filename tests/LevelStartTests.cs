/*
 * Checks the two loading stages of a level's managers. Engine.Load runs their awakening, which
 * must clear leftover static state and copy each component's settings into the ManagerValues,
 * ManagerColors and ManagerTreeFlowers statics. Engine.Frame then runs the first frame, which
 * publishes the current level and the indicator objects. Parallel test runs are disabled for the
 * assembly because the tests read and write these shared statics.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The level's managers reset and publish its state when the scene loads.</summary>
public class LevelStartTests
{
	[Fact]
	public void AwakeResetsTheLevelAndStartPublishesIt()
	{
		Engine.Reset(1024, 900, "GameLevel07");
		// Stale values from a previous level, so the checks after loading show that awakening
		// cleared them rather than that they were never set.
		ManagerValues.leafCount = 12;
		ManagerValues.treeFinished = true;
		ManagerValues.connectionsX = new float[] { 1, 2 };
		ManagerValues.tutorialBranchPlaced = true;
		var managers = new GameObject("Managers");
		var values = managers.AddComponent<ManagerValues>();
		values.leavesRequiredToWin = 30;
		values.showTutorial02 = true;
		values.isLastLevel = true;
		var levels = managers.AddComponent<ManagerLevels>();
		levels.thisLevel = "GameLevel07";
		var colors = managers.AddComponent<ManagerColors>();
		colors.branchColor = new Color(0.25f, 0.5f, 0.75f);
		var indicator = managers.AddComponent<ManagerIndicator>();
		indicator.connection_Positioner = new GameObject("Positioner");
		indicator.connection_Visual = new GameObject("IndicatorVisual");
		var flowers = managers.AddComponent<ManagerTreeFlowers>();
		flowers.matPetals02redAtlasLowRes = new Material("petals");

		Engine.Load();

		Assert.Equal(30, ManagerValues.leavesRequired);
		Assert.Equal(0f, ManagerValues.leafCount);
		Assert.False(ManagerValues.treeFinished);
		Assert.Empty(ManagerValues.connectionsX);
		Assert.Empty(ManagerValues.connectionsTreatsY);
		Assert.False(ManagerValues.tutorialBranchPlaced);
		Assert.True(ManagerValues.showTut02);
		Assert.False(ManagerValues.showTut01);
		Assert.True(ManagerValues.isLastLevelGlobal);
		Assert.Equal(1.5f, ManagerValues.scaleFactor);
		Assert.Equal(0.25f, ManagerColors.branchColorTarget.r);
		Assert.Same(flowers.matPetals02redAtlasLowRes, ManagerTreeFlowers.matPetals02redAtlasLowResGlobal);
		// A sentinel, so the check after the frame shows that the first frame, not loading, writes
		// the level name.
		ManagerValues.currentLevel = "before";

		Engine.Frame();

		Assert.Equal("GameLevel07", ManagerValues.currentLevel);
		Assert.Same(indicator.connection_Positioner, ManagerIndicator.positioner);
		Assert.Same(indicator.connection_Visual, ManagerIndicator.visual);
	}
}
