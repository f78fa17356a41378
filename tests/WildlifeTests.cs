/*
 * Plays a built level until the chosen treats sit on the tree, then drives the pointer and the
 * plant events to check how each animal reacts. Placed deals the selected treat prefabs and places
 * each queued piece at a spot chosen by Spot, moving the pointer away between drops. Hover
 * converts a world position to screen coordinates by adding half the screen size. Until runs
 * frames against a condition and returns the simulated seconds spent. Perch matches the
 * butterfly's connector to one of the perches in ManagerValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The treats, once placed, live: birds fly out and back, butterflies change flowers, bees buzz, babies chirp, the woodpecker pecks; a plant's death sends the flyers away.</summary>
public class WildlifeTests
{
	/// <summary>The level with the chosen treats (indices into the scene's Bird, Butterfly, BeeHive, Nest, Woodpecker) dealt from slot 3 on, and every piece placed until they all sit on the tree.</summary>
	static void Placed(params int[] treats)
	{
		LevelScene scene = LevelScene.Build();
		GameObject[] all = scene.branches.treats;
		// Traced: Placed(2, 3, 4) keeps only the BeeHive, Nest and Woodpecker prefabs, in that
		// order.
		scene.branches.treats = treats.Select(i => all[i]).ToArray();
		scene.branches.newTreatInQueue = true;
		scene.values.leavesRequiredToWin = 21;
		Engine.Load();
		Engine.Frame();
		// Branch pieces can come between the treats, so up to eight pieces are placed, stopping
		// once every treat is on.
		for (int n = 0; n < 8 && ManagerValues.numTreatsAdded < treats.Length; n++)
		{
			TreatAttach piece = Play.Take();
			Play.DragConnectorTo(piece, Spot(scene, piece));
			LevelScene.Release();
			// The pointer is moved off before time runs, so the piece just dropped is not hovered.
			Away();
			Engine.Run(1.5f);
		}
		Assert.Equal(treats.Length, ManagerValues.numTreatsAdded);
	}

	/// <summary>Where each kind of piece goes: branch pieces low on the trunk side their angle fits, treats each on a spot of their own.</summary>
	static Vector3 Spot(LevelScene scene, TreatAttach piece)
	{
		// A connector angle of 90 puts branch pieces and birds or woodpeckers on the right side of
		// the trunk, and anything else on the left.
		GameObject side = piece.connectAngle == 90 ? scene.treeRight : scene.treeLeft;
		if (piece is TreatBirdAttach) return Play.On(side, 90);
		if (piece is TreatWoodpeckerAttach) return Play.On(side, 0);
		if (piece is TreatBeeHiveAttach) return Play.On(scene.treeRight, -60);
		if (piece is TreatNestAttach) return Play.On(scene.treeCrown);
		if (piece is TreatButterflyAttach) return GameObject.Find("Flower3").transform.position;
		return Play.On(side, -130);
	}

	static T Find<T>() where T : Component
	{
		// Single throws unless exactly one live object has the component; the predicate relies on
		// Unity's bool conversion to skip null.
		return Engine.Objects().Select(o => o.GetComponent<T>()).Single(c => c);
	}

	static void Hover(Component c)
	{
		Vector3 p = c.transform.position;
		// The false argument leaves the pointer unpressed, so this only hovers.
		Input.HostPointer(p.x + Screen.width / 2, p.y + Screen.height / 2, false);
		Engine.Frame();
	}

	static void Away()
	{
		Input.HostPointer(5, 5, false);
	}

	/// <summary>Frames until the condition holds or the limit passes; the seconds it took.</summary>
	static float Until(Func<bool> condition, float limit, Action each = null)
	{
		float t = 0;
		while (!condition() && t < limit)
		{
			Engine.Frame();
			// The result counts whole frames, so it can pass the limit by up to one frame time.
			t += Engine.frameTime;
			each?.Invoke();
		}
		return t;
	}

	/// <summary>The perch under the butterfly's connector.</summary>
	static int Perch(TreatAttach butterfly)
	{
		Vector3 c = butterfly.parentConnector.transform.position;
		for (int i = 0; i < ManagerValues.butterflyPerchesArrayLength; i++)
		{
			// A perch counts as under the connector when it lies within 8 units on both axes. The
			// result is -1 if none does.
			if (Mathf.Abs(ManagerValues.butterflyPerchesX[i] - c.x) < 8 && Mathf.Abs(ManagerValues.butterflyPerchesY[i] - c.y) < 8) return i;
		}
		return -1;
	}

	[Fact]
	public void TheBirdFliesOutAndBackOnHoverAndWhenIdle()
	{
		Placed(0);
		var bird = Find<TreatBirdAttach>();
		Transform mesh = bird.meshContainer.transform;
		float far = 0;
		using (var log = new LogCapture())
		{
			Hover(bird);
			Away();
			Assert.True(bird.visualFlight.renderer.enabled);
			// far tracks the greatest distance the mesh reaches from its rest point during the
			// flight.
			float back = Until(() => !bird.visualFlight.renderer.enabled, 11f, () => far = Mathf.Max(far, mesh.localPosition.magnitude));
			Assert.True(back < 11f);
			Assert.True(far > 500);
			Assert.Equal(Vector3.zero, mesh.localPosition);
			Assert.True(bird.visual.renderer.enabled);
			Assert.True(log.Has("Sound: BirdFlap"));
		}

		// With no hover, the bird flies again on its own between 7.9 and 12.1 s later.
		Assert.InRange(Until(() => bird.visualFlight.renderer.enabled, 13f), 7.9f, 12.1f);
		Engine.Run(1f);
		Assert.True(mesh.localPosition.magnitude > 100);
	}

	[Fact]
	public void TheButterflyClaimsAPerchAndMovesWhenAPlantShakesNearIt()
	{
		Placed(1);
		var butterfly = Find<TreatButterflyAttach>();
		Engine.Run(2f);
		int first = Perch(butterfly);
		Assert.NotEqual(-1, first);
		// Exactly one of the first three perches is taken, and it is the butterfly's.
		Assert.Equal(new[] { first }, Enumerable.Range(0, 3).Where(i => !ManagerValues.perchAvailable[i]));

		Vector3 at = butterfly.transform.position;
		// A shake 200 units to the side is too far away, so the butterfly stays put.
		ManagerEvents.PlantShaking(at.x + 200, at.y);
		Engine.Run(0.5f);
		Assert.Equal(at, butterfly.transform.position);

		ManagerEvents.PlantShaking(at.x + 40, at.y - 60);
		Engine.Run(3f);
		int second = Perch(butterfly);
		Assert.NotEqual(-1, second);
		Assert.NotEqual(first, second);
		// The new perch is claimed and the old one released, so still only one is taken.
		Assert.Equal(new[] { second }, Enumerable.Range(0, 3).Where(i => !ManagerValues.perchAvailable[i]));
	}

	[Fact]
	public void HiveNestAndWoodpeckerAnswerTheHover()
	{
		Placed(2, 3, 4);
		var hive = Find<TreatBeeHiveAttach>();
		var nest = Find<TreatNestAttach>();
		var woodpecker = Find<TreatWoodpeckerAttach>();
		Assert.All(hive.visualBees, bee => Assert.True(bee.renderer.enabled));
		Vector3 bee0 = hive.visualBees[0].transform.position;
		var mouths = new HashSet<Material>();
		var frames = new HashSet<string>();
		using (var log = new LogCapture())
		{
			Hover(hive);
			Engine.Run(0.5f);
			Assert.True(log.Has("Sound: BeesBuzzing"));
			Assert.NotEqual(bee0, hive.visualBees[0].transform.position);

			Hover(nest);
			// The condition never holds, so this simply samples for a full second, collecting each
			// mouth material shown.
			Until(() => false, 1f, () => mouths.Add(nest.visualBabyCenter.renderer.sharedMaterial));
			Assert.True(nest.holderBabyCenter.transform.localPosition.y > 25);
			Assert.True(log.Has("Sound: BabiesChirping at 0.9"));
			var baby = nest.visualBabyCenter.GetComponent<BabyBirdBehavior>();
			Assert.True(mouths.SetEquals(new[] { baby.matOpen, baby.matClosed }));

			Hover(woodpecker);
			Until(() => false, 0.2f, () => frames.Add(woodpecker.visual.renderer.material.mainTexture.name));
			Assert.True(log.Has("Sound: Woodpecker1hit"));
			// Every idle frame must appear within 0.2 s. Comparing against the sorted names also
			// expects idleAnimFrames to be in name order.
			Assert.Equal(woodpecker.idleAnimFrames.Select(f => f.name), frames.OrderBy(n => n));
		}
		Away();
		Engine.Run(4.5f);
		Assert.Equal(new Vector3(0, 5, 1), nest.holderBabyCenter.transform.localPosition);
		// The bees stay excited for five seconds after the hover, however many there are.
		Assert.True(AudioController.IsPlaying("BeesBuzzing"));
	}

	[Fact]
	public void OnAPlantsDeathTheFlyersLeave()
	{
		Placed(0, 1, 4);
		var bird = Find<TreatBirdAttach>();
		var butterfly = Find<TreatButterflyAttach>();
		var woodpecker = Find<TreatWoodpeckerAttach>();
		// Waits for the bird's placement flight to end, so the flight visuals checked below come
		// from the death.
		Until(() => !bird.visualFlight.renderer.enabled, 11f);
		ManagerValues.DeadPlant(-60, -200);
		Engine.Run(1f);
		Assert.True(bird.gameObject.activeSelf && bird.visualFlight.renderer.enabled);
		Assert.True(woodpecker.gameObject.activeSelf && woodpecker.visualFlight.renderer.enabled);
		Assert.True(butterfly.visual.activeSelf);
		Engine.Run(7f);
		Assert.False(bird.gameObject.activeSelf);
		Assert.False(woodpecker.gameObject.activeSelf);
		Assert.False(butterfly.visual.activeSelf);
	}
}
