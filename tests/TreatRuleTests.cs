using UnityEngine;
using Xunit;

/// <summary>Where the held treat may attach, read from the indicator as it is dragged; the grace period at release.</summary>
public class TreatRuleTests
{
	static readonly Vector3 spot = new Vector3(150, -100, 0);

	/// <summary>The default level whose only limb is a plain treat of that type, so slot 1 deals it (seed 6: not flipped); taken and its connector held over the spot.</summary>
	static TreatAttach Held(string type)
	{
		LevelScene scene = LevelScene.Build("GameLevel05", 6);
		GameObject root = LevelScene.Obj(type, null, 0, 0, 0);
		root.layer = LevelScene.Touchable;
		LevelScene.Box(root, 120, 40);
		var treat = root.AddComponent<TreatAttach>();
		treat.treatType = type;
		treat.visual = LevelScene.Visual("Visual", root, 0, 0);
		treat.outline = LevelScene.Visual("Outline", root, 0, 0);
		treat.parentConnector = LevelScene.Obj("ParentConnector", root, -20, 0, 0);
		treat.lightColliders = new GameObject[0];
		treat.connectAngle = 90;
		treat.connectSize = 10;
		treat.iconScaleFactor = 0.5f;
		scene.branches.limbs = new[] { Engine.MakePrefab(root) };
		Engine.Load();
		Engine.Frame();
		TreatAttach piece = Play.Take();
		Play.DragConnectorTo(piece, spot);
		return piece;
	}

	/// <summary>A 10 px connector collider at the spot, on layer 10 unless told, at depth z.</summary>
	static GameObject At(string tag, float perpendicular, int angle = 0, float size = 40, float z = 0, int layer = LevelScene.Connector)
	{
		GameObject o = LevelScene.Connection("Spot", tag, null, spot.x, spot.y, new Vector3(10, 10, 10), perpendicular, size, angle);
		o.transform.localPosition = new Vector3(spot.x, spot.y, z);
		o.layer = layer;
		return o;
	}

	/// <summary>Whether the held piece may attach over these colliders: the indicator is up after ten physics steps; then they go.</summary>
	static bool Fits(params GameObject[] colliders)
	{
		Engine.Run(0.2f);
		foreach (GameObject o in colliders) o.SetActive(false);
		return ManagerValues.indicatorAlpha > 0.5f;
	}

	[Fact]
	public void TreeHuggerTakesATreeSquareEnoughAndBigEnoughAndLooksPastAFailedOverlap()
	{
		Held("TreeHugger");
		Assert.False(Fits());
		Assert.True(Fits(At("Tree", 90)));
		Assert.True(Fits(At("Tree", 155)));
		// A gap of 70 is too much; one of 325 folds to 35.
		Assert.False(Fits(At("Tree", 160)));
		Assert.True(Fits(At("Tree", -235)));
		Assert.False(Fits(At("Tree", 90, size: 8)));
		Assert.True(Fits(At("Tree", 90, size: 10)));
		Assert.False(Fits(At("TreeOverlap", -90)));
		Assert.True(Fits(At("TreeOverlap", 90)));
		// Taken from a fitting trunk over a placed piece's end: refused.
		GameObject trunk = At("Tree", 90);
		Engine.Run(0.1f);
		Assert.False(Fits(At("ConnectColliderEnd", 0, 90, z: -5), trunk));
		// A failed overlap is looked past, to the tree behind it.
		Assert.True(Fits(At("TreeOverlap", -90), At("Tree", 90, z: 20)));
		Assert.False(Fits(At("TreeOverlap", -90), At("Tree", -90, z: 20)));
	}

	[Fact]
	public void TreeSitterTakesATreeTopOrASlantedBranch()
	{
		Held("TreeSitter");
		Assert.True(Fits(At("Tree", 125)));
		Assert.False(Fits(At("Tree", -120)));
		Assert.True(Fits(At("TreeOverlap", -180)));
		Assert.False(Fits(At("ConnectColliderBody", 0, 22)));
		Assert.True(Fits(At("ConnectColliderBody", 0, 23)));
		Assert.True(Fits(At("ConnectColliderBody", 0, -157)));
		Assert.False(Fits(At("ConnectColliderBody", 0, 158)));
		Assert.False(Fits(At("ConnectColliderBody", 0, 90, 8)));
		Assert.True(Fits(At("ConnectColliderEnd", 0, -23)));
		Assert.True(Fits(At("ConnectColliderEnd", 0, 170)));
		Assert.False(Fits(At("ConnectColliderEnd", 0, 22)));
		Assert.False(Fits(At("ConnectColliderEnd", 0, 90, 8)));
		Assert.False(Fits(At("Untagged", 180)));
	}

	[Fact]
	public void NestHiveAndButterflyKeepToTheirPlacesAndNoTreatSitsOnAnother()
	{
		Held("Nest");
		Assert.True(Fits(At("Tree", -140)));
		Assert.False(Fits(At("Tree", 135)));
		Assert.True(Fits(At("ConnectColliderEnd", 0, 0)));
		Assert.False(Fits(At("ConnectColliderEnd", 0, 0, 8)));
		GameObject trunk = At("Tree", -140);
		Engine.Run(0.1f);
		Assert.False(Fits(At("ConnectColliderBody", 0, 0, z: -5), trunk));

		Held("BeeHive");
		Assert.True(Fits(At("TreeOverlap", 0)));
		Assert.True(Fits(At("Tree", 90)));
		Assert.True(Fits(At("ConnectColliderEnd", 0, -149)));
		Assert.False(Fits(At("ConnectColliderEnd", 0, 150)));
		Assert.False(Fits(At("ConnectColliderEnd", 0, 90, 8)));
		trunk = At("Tree", 90);
		Engine.Run(0.1f);
		Assert.False(Fits(At("ConnectColliderBody", 0, 0, z: -5), trunk));
		// A treat placed 26 px away leaves the spot free; one 24 px away takes it.
		GameObject tree = At("Tree", 0);
		ManagerValues.TreatPlaced(spot.x + 26, spot.y, spot.x);
		Assert.True(Fits());
		ManagerValues.TreatPlaced(spot.x, spot.y - 24, spot.x);
		Assert.False(Fits(tree));

		Held("Butterfly");
		Assert.True(Fits(At("Flower", 0, layer: LevelScene.FlowerLayer)));
		Assert.False(Fits(At("Flower", 0)));
		Assert.False(Fits(At("Tree", 180)));
	}

	[Fact]
	public void ASpotPassedJustBeforeTheReleaseStillTakesThePiece()
	{
		TreatAttach piece = Held("BeeHive");
		At("Tree", 90);
		Vector3 finger = Input.mousePosition;
		// Moved 12 px off the spot and let go 0.3 s later, or 30 px off at once: home. 12 px off at
		// once: placed where the spot was seen.
		float[] offsets = { 12, 30, 12 };
		float[] waits = { 0.3f, 0.05f, 0.05f };
		for (int i = 0; i < 3; i++)
		{
			if (i > 0) Play.DragConnectorTo(Play.Take(), spot);
			Input.HostPointer(finger.x + offsets[i], finger.y, true);
			Engine.Frame();
			Engine.Run(waits[i]);
			LevelScene.Release();
			Engine.Run(1f);
			if (i < 2) Assert.Equal(ManagerBranches.quePosition1, piece.transform.position);
		}
		Assert.Equal(1, ManagerValues.numTreatsAdded);
		Assert.InRange(ManagerValues.connectionsTreatsX[0], spot.x - 5, spot.x + 5);
	}
}
