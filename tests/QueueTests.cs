/*
 * Checks how ManagerBranches fills the four queue slots: the first deal on a plain level, the
 * running leaf count that decides when a treat replaces a branch in slot 4, and the halt in
 * dealing once a plant has died. In the tutorial the deal follows the listed order instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>ManagerBranches deals four pieces, a new one into slot 4 after each slide, a treat once enough leaves are queued, none after a plant died.</summary>
public class QueueTests
{
	/// <summary>
	/// Instantiated copies carry Unity's "(Clone)" suffix, which is removed so the names match the
	/// prefabs'.
	/// </summary>
	static string Name(TreatAttach piece) { return piece.name.Replace("(Clone)", ""); }

	[Fact]
	public void APlainLevelDealsALimbFirstEachLimbOnceAndATreatOnceEnoughLeavesAreQueued()
	{
		LevelScene scene = LevelScene.Build();
		// A treat is due every 126 / (5 + 2) = 18 queued leaves.
		scene.values.leavesRequiredToWin = 126;
		Engine.Load();
		Engine.Frame();

		List<TreatAttach> queue = Play.Queue();
		Assert.Equal(4, queue.Count);
		Assert.Equal(new[] { 40f, 150f, 260f, 370f }, queue.Select(p => p.transform.position.y));
		Assert.StartsWith("Limb", queue[0].name);
		string[] limbsDealt = queue.Where(p => p.name.StartsWith("Limb")).Select(Name).ToArray();
		Assert.Equal(limbsDealt.Distinct(), limbsDealt);
		// Each dealt limb leaves the limb list, so the limbs dealt plus the limbs remaining always
		// make three.
		Assert.Equal(3 - limbsDealt.Length, scene.branches.limbs.Length);
		Assert.DoesNotContain(scene.branches.limbs, l => limbsDealt.Contains(l.name));
		// The cast holds because fewer than 18 queued leaves means no treat has been dealt yet.
		float queued = queue.Cast<BranchAttach>().Sum(p => p.numLeaves * p.limbLengthMultiplier);
		Assert.Equal(queued, ManagerBranches.queLeafCount);
		Assert.True(queued < 18);

		Play.Place(Play.On(scene.treeLeft));
		queue = Play.Queue();
		Assert.Equal(4, queue.Count);
		BranchAttach dealt = Assert.IsType<BranchAttach>(queue[3]);
		Assert.Equal(queued + dealt.numLeaves * dealt.limbLengthMultiplier, ManagerBranches.queLeafCount);
		// The new slot-4 branch pushes the count past the 18-leaf threshold, so the next slide
		// deals a treat.
		Assert.True(ManagerBranches.queLeafCount >= 18);

		Play.Place(Play.On(scene.treeRight));
		queue = Play.Queue();
		Assert.Equal(4, queue.Count);
		Assert.IsNotType<BranchAttach>(queue[3]);
		Assert.Contains(Name(queue[3]), new[] { "Bird", "Butterfly", "BeeHive", "Nest", "Woodpecker" });
		Assert.Equal(4, scene.branches.treats.Length);

		// A plant dies while the next piece is held over the tree: it still attaches, but nothing is dealt.
		TreatAttach piece = Play.Take();
		// A piece with a positive connect angle fits the right trunk side; its connector is held
		// 100 above that collider's centre.
		Play.DragConnectorTo(piece, Play.On(piece.connectAngle > 0 ? scene.treeRight : scene.treeLeft, 100));
		ManagerValues.DeadPlant(0f, 0f);
		LevelScene.Release();
		Engine.Run(1.5f);
		Assert.False(piece.outline.activeSelf);
		Assert.Equal(3, Play.Queue().Count);
	}

	[Fact]
	public void Tutorial1DealsItsPiecesInOrderAndFlipsTheFourth()
	{
		LevelScene scene = LevelScene.Build();
		scene.values.showTutorial01 = true;
		ManagerBranches b = scene.branches;
		b.tutBranches = new[] { b.limbs[0], b.branches[0], b.sticks[0], b.limbs[1], b.branches[1] };
		Engine.Load();
		Engine.Frame();

		List<TreatAttach> queue = Play.Queue();
		Assert.Equal(new[] { "Limb01", "Branch01", "Stick01", "Limb02" }, queue.Select(Name));
		// The first three pieces keep angle 90; the one in slot 4 gets -90.
		Assert.Equal(new[] { 90, 90, 90, -90 }, queue.Select(p => p.connectAngle));

		Play.Place(Play.On(scene.treeRight));
		queue = Play.Queue();
		Assert.Equal(new[] { "Branch01", "Stick01", "Limb02", "Branch02" }, queue.Select(Name));
		Assert.Equal(-90, queue[3].connectAngle);
	}
}
