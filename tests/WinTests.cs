/*
 * Plays the winning placement of a level and follows the finish sequence on a timeline: the event,
 * the saved level, the sliding queue, the sparkles and the reward. The first test counts
 * onTreeFinished calls through a handler that is removed in finally. It then wins a lower level to
 * check that the saved highest level is kept. The second test builds a last-level key by hand,
 * checks that it lands in its slot and drags it away to see it slide back. PlayerPrefs is cleared
 * before and after both tests so the saved level starts empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The placement that reaches the leaves required wins: the level is saved, the queue slides off, the sparkles run their path and the reward is lobbed.</summary>
public class WinTests
{
	[Fact]
	public void TheWinningPlacementFinishesTheTreeSavesTheLevelAndLobsTheTreat()
	{
		PlayerPrefs.DeleteAll();
		int finished = 0;
		ManagerEvents.TreeFinishedHandler count = () => finished++;
		try
		{
			LevelScene scene = LevelScene.Build("GameLevel05");
			Engine.Load();
			Engine.Frame();
			// The handler is attached only after loading, so it counts nothing raised during
			// setup.
			ManagerEvents.onTreeFinished += count;
			TreatUnlock unlock = GameObject.Find("TreatUnlock").GetComponent<TreatUnlock>();
			PutOnPath path = GameObject.Find("WinSparkles").GetComponent<PutOnPath>();
			Vector3 start = path.transform.position;

			// In GameLevel05 the first placement does not finish the tree; the second one does.
			TreatAttach first = Play.Place(Play.On(scene.treeLeft));
			Assert.False(ManagerValues.treeFinished);
			TreatAttach last = Play.Take();
			Play.DragConnectorTo(last, Play.On(scene.treeRight));
			LevelScene.Release();
			Engine.Run(0.1f);
			Assert.True(ManagerValues.treeFinished);
			// The finish event is raised once per win. The count of 1 is checked again at the end
			// to confirm that it is not raised a second time.
			Assert.Equal(1, finished);
			Assert.Equal("GameLevel05", PlayerPrefs.GetString("highestLevelCompleted"));
			Assert.True(path.sparkles.isPlaying);

			// At 1.6 s the four unused queue pieces are inactive, the sparkles have moved and the
			// reward is not yet shown.
			Engine.Run(1.5f);
			var unplaced = Engine.Objects().Select(o => o.GetComponent<TreatAttach>()).Where(p => p && p != first && p != last).ToList();
			Assert.Equal(4, unplaced.Count);
			Assert.All(unplaced, p => Assert.False(p.gameObject.activeSelf));
			Assert.NotEqual(start, path.transform.position);
			Assert.False(unlock.visual.renderer.enabled);

			// At 3.5 s the reward sits on its target and its message is at the shown alpha of 0.5,
			// to three decimal places.
			Engine.Run(1.9f);
			Assert.True(unlock.visual.renderer.enabled);
			Assert.Equal(unlock.target.position, unlock.visualHolder.transform.position);
			Assert.True(unlock.textMessage.renderer.enabled);
			Assert.Equal(0.5f, unlock.textMessage.renderer.material.GetColor("_TintColor").a, 3);

			Engine.Run(1f);
			Assert.False(path.sparkles.isPlaying);
			Assert.Equal(1, finished);

			// A lower level finished later leaves the higher one saved.
			scene = LevelScene.Build("GameLevel03");
			// Six leaves make a single placement win this level.
			scene.values.leavesRequiredToWin = 6;
			Engine.Load();
			Engine.Frame();
			Play.Place(Play.On(scene.treeLeft));
			Assert.True(ManagerValues.treeFinished);
			Assert.Equal(2, finished);
			Assert.Equal("GameLevel05", PlayerPrefs.GetString("highestLevelCompleted"));
		}
		finally
		{
			ManagerEvents.onTreeFinished -= count;
			PlayerPrefs.DeleteAll();
		}
	}

	[Fact]
	public void TheLastLevelsKeyIsLobbedToItsSlotAndSlidesBackWhenDraggedAway()
	{
		LevelScene scene = LevelScene.Build("GameLevel34");
		// With six leaves required, one placement finishes the level.
		scene.values.leavesRequiredToWin = 6;
		GameObject root = LevelScene.Obj("LastLevelKey", null, -150, 0, -300);
		var lastKey = root.AddComponent<LastLevelKey>();
		lastKey.target = LevelScene.Obj("KeySlot", null, 0, 0, -300).transform;
		lastKey.visualsStraightPath = LevelScene.Obj("StraightPath", root, 0, 0, 0);
		lastKey.visuals = LevelScene.Obj("Visuals", lastKey.visualsStraightPath, 0, 0, 0);
		lastKey.key = LevelScene.Visual("Key", lastKey.visuals, 0, 0);
		lastKey.key.layer = LevelScene.Touchable;
		LevelScene.Box(lastKey.key, 80, 40);
		lastKey.glowHolder = LevelScene.Obj("KeyGlow", lastKey.visuals, 0, 0, 0);
		lastKey.glowBack = LevelScene.Visual("KeyGlowBack", lastKey.glowHolder, 0, 0);
		lastKey.glowFront = LevelScene.Visual("KeyGlowFront", lastKey.glowHolder, 0, 0);
		PlayerPrefs.DeleteAll();
		try
		{
			Engine.Load();
			Engine.Frame();
			Transform key = lastKey.key.transform;
			Assert.False(key.gameObject.activeSelf);

			Play.Place(Play.On(scene.treeLeft));
			Assert.True(ManagerValues.treeFinished);
			Engine.Run(0.6f);
			Assert.True(key.gameObject.activeSelf);
			Vector3 slot = lastKey.target.position;
			// Only x and y are compared, since the key lives at a depth of -300.
			Assert.Equal(new Vector3(412, 40), new Vector3(slot.x, slot.y));
			Assert.Equal(new Vector3(412, 40), new Vector3(key.position.x, key.position.y));

			using (var log = new LogCapture())
			{
				// The press lands on the key. The glide moves the pointer by -300 and +100, which
				// takes the key from 412, 40 to about 112, 140.
				LevelScene.Press(924, 340);
				LevelScene.Glide(624, 440);
				// It follows the pointer, a step behind where the drag began.
				Assert.Equal(112f, key.position.x, 5f);
				Assert.Equal(140f, key.position.y, 5f);
				LevelScene.Release();
				Engine.Run(0.6f);
				// On release the key slides back to its slot with a slide whistle sound.
				Assert.True(log.Has("Sound: Slidewhistle"));
			}
			Assert.Equal(new Vector3(412, 40), new Vector3(key.position.x, key.position.y));

			// Once the level is gone, a press on nothing in the next one doesn't reach the key.
			LevelScene.Build();
			Engine.Load();
			// The press at 5, 5 hits nothing, and no selection may result from the key left over
			// from the last level.
			LevelScene.Press(5, 5);
			Assert.False(ManagerValues.branchSelected);
		}
		finally
		{
			PlayerPrefs.DeleteAll();
		}
	}
}
