using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The slot-1 treat attaches over a connector its rule allows, slides home from the sky and shrinks back when tapped.</summary>
public class TreatPlacementTests
{
	LevelScene scene;

	/// <summary>A level whose third piece is the Bird (a TreeHugger), the two before it placed high on the trunk: the Bird is current.</summary>
	TreatAttach BirdInSlot1()
	{
		scene = LevelScene.Build();
		scene.branches.newTreatInQueue = true;
		scene.values.leavesRequiredToWin = 30;
		Engine.Load();
		Engine.Frame();
		for (int i = 0; i < 2; i++) Play.Place(Play.On(Side(Play.Current()), 100));
		TreatAttach bird = Play.Current();
		Assert.Equal("TreeHugger", bird.treatType);
		return bird;
	}

	/// <summary>The trunk side a piece fits: a flipped one (connector on its right) the left side.</summary>
	GameObject Side(TreatAttach piece) { return piece.parentConnector.transform.localPosition.x > 0 ? scene.treeLeft : scene.treeRight; }

	[Fact]
	public void ATreatDroppedOverAFittingConnectorAttachesAndTheQueueSlides()
	{
		TreatAttach bird = BirdInSlot1();
		List<TreatAttach> before = Play.Queue();
		TreatAttach next = before.Single(p => p.transform.position.y == ManagerBranches.quePosition2.y);

		Play.Place(Play.On(Side(bird), -100));

		Assert.Equal(1, ManagerValues.numTreatsAdded);
		Assert.Single(ManagerValues.connectionsTreatsX);
		Assert.False(bird.outline.activeSelf);
		Assert.Same(next, Play.Current());
		Assert.Contains(Play.Queue(), p => p.transform.position == ManagerBranches.quePosition4 && !before.Contains(p));
	}

	[Fact]
	public void ATreatTappedOrDroppedInTheSkyGoesHomeAndStaysCurrent()
	{
		TreatAttach bird = BirdInSlot1();
		Vector3 home = bird.transform.position;
		LevelScene.Press(home.x + Screen.width / 2, home.y + Screen.height / 2);
		LevelScene.Release();
		Engine.Run(0.5f);
		Assert.Equal(bird.iconScaleFactor, bird.transform.localScale.x);
		Assert.True(bird.isCurrentPiece);

		using (var log = new LogCapture())
		{
			Play.Take();
			Play.DragConnectorTo(bird, new Vector3(200, 200, 0));
			LevelScene.Release();
			Assert.False(bird.isCurrentPiece);
			Engine.Run(1f);
			Assert.True(log.Has("Sound: Slidewhistle"));
		}
		Assert.Equal(home, bird.transform.position);
		Assert.True(bird.isCurrentPiece);
		Assert.Equal(0, ManagerValues.numTreatsAdded);
	}
}
