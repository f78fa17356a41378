using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The slot-1 piece dragged over a fitting connector attaches and counts its leaves; anywhere else it slides home.</summary>
public class BranchTests
{
	[Fact]
	public void APieceAttachesOnlyWhereItFitsAndSlidesHomeElsewhere()
	{
		LevelScene scene = LevelScene.Build();
		scene.values.leavesRequiredToWin = 30;
		Engine.Load();
		Engine.Frame();

		// Limb01 comes flipped: its connector on its right fits the trunk's left side.
		var limb = (BranchAttach)Play.Current();
		TreatAttach[] rest = Play.Queue().Skip(1).ToArray();
		Play.Place(Play.On(scene.treeLeft));
		Assert.Equal(limb.numLeaves * limb.limbLengthMultiplier, ManagerValues.leafCount);
		Assert.Equal(new[] { limb.parentConnector.transform.position.x }, ManagerValues.connectionsX);
		Assert.Equal(-170f, ManagerValues.connectionsX[0], 1f);
		Assert.False(limb.outline.activeSelf);
		Assert.Equal(rest, Play.Queue().Take(3));
		Assert.Equal(new[] { 40f, 150f, 260f, 370f }, Play.Queue().Select(p => p.transform.position.y));
		Assert.DoesNotContain(Play.Queue()[3], rest);

		// Limb02 faces right: on the trunk's left side its angle is wrong.
		var next = (BranchAttach)Play.Current();
		Vector3 home = next.transform.position;
		using (var log = new LogCapture())
		{
			Play.Place(Play.On(scene.treeLeft, 80));
			Assert.True(log.Has("Sound: Slidewhistle"));
		}
		Assert.Equal(home, next.transform.position);
		Assert.Same(next, Play.Current());

		// On the trunk's right side it fits, but not when it is thicker than the collider.
		var right = scene.treeRight.GetComponent<ConnectionColliders>();
		right.colliderSize = 10;
		using (var log = new LogCapture())
		{
			Play.Place(Play.On(scene.treeRight));
			Assert.True(log.Has("Sound: Slidewhistle"));
		}
		Assert.Equal(home, next.transform.position);
		Assert.Single(ManagerValues.connectionsX);
		right.colliderSize = 40;
		Play.Place(Play.On(scene.treeRight));
		Assert.Equal(2, ManagerValues.connectionsX.Length);

		// Branch02 goes on the end of the placed Limb01.
		var branch = (BranchAttach)Play.Current();
		Assert.StartsWith("Branch", branch.name);
		GameObject end = Engine.Objects().Single(o => o.CompareTag("ConnectColliderEnd") && o.transform.parent == limb.visual.transform);
		float leaves = ManagerValues.leafCount;
		Play.Place(Play.On(end));
		Assert.Equal(leaves + branch.numLeaves * branch.limbLengthMultiplier, ManagerValues.leafCount);
		Assert.Equal(3, ManagerValues.connectionsX.Length);
		Assert.Equal(end.transform.position.x, ManagerValues.connectionsX[2], 12f);
		Assert.False(branch.outline.activeSelf);
	}
}
