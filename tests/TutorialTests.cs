/*
 * Drives each tutorial and hint component through simulated frames and checks which picture or
 * text is shown, how far it has faded and when it switches off. Each test builds a fresh scene
 * with Scene, attaches one component and its frames, calls Engine.Load, then sets ManagerValues
 * flags or counters the way gameplay would. The test then advances time with Engine.Run and
 * asserts the alpha and texture. Several components clear tutorialBranchPlaced themselves, so the
 * tests set it again before every step. ManagerValues fields are static, so Dispose clears them
 * after each test and nothing leaks into the next one.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The tutorials step through their pictures and texts as pieces are placed or selected.</summary>
public class TutorialTests : IDisposable
{
	/// <summary>A scene with the camera and ManagerValues (which resets the counters), then a quad of the given name.</summary>
	static GameObject Scene(string name)
	{
		Engine.Reset(1024, 600);
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("Managers").AddComponent<ManagerValues>().leavesRequiredToWin = 99;
		return LevelScene.Visual(name, null, 0, 0);
	}

	/// <summary>
	/// Reads the alpha of the tint colour from the instance material, which is where the components
	/// write their fades. A fully shown visual reads 0.5 here, not 1.
	/// </summary>
	static float Alpha(GameObject go) { return go.renderer.material.GetColor("_TintColor").a; }

	/// <summary>What BranchAttach.Attach does.</summary>
	static void BranchAttached()
	{
		ManagerValues.BranchPlaced(0, 0, 90, 1, 1, 0);
		ManagerValues.tutorialBranchPlaced = true;
	}

	/// <summary>
	/// xUnit creates a new instance for each test and calls this after it, so these static flags
	/// start false in the next test.
	/// </summary>
	public void Dispose()
	{
		ManagerValues.numBranchesAdded = ManagerValues.numTotalAdded = 0;
		ManagerValues.tutorialBranchPlaced = ManagerValues.branchSelected = false;
		ManagerValues.tut02step01finished = ManagerValues.tut02step02finished = false;
	}

	[Fact]
	public void Tut01TreeTextShowsAtFourBranchesAndStepsOnEachPlacement()
	{
		GameObject text = Scene("Tut01TreeText");
		var tut = text.AddComponent<Tut01TreeText>();
		tut.healthText = LevelScene.Frames("Art", 3);
		text.renderer.sharedMaterial.mainTexture = tut.healthText[0];
		Engine.Load();
		// Three branches are not enough, so the text must stay hidden.
		for (int i = 0; i < 3; i++) BranchAttached();
		Engine.Run(1f);
		Assert.False(text.renderer.enabled);

		BranchAttached();
		Engine.Run(1.2f);
		Assert.True(text.renderer.enabled);
		// The component consumes the placement flag itself, which is why each later step sets it
		// again.
		Assert.False(ManagerValues.tutorialBranchPlaced);
		Assert.Equal(0.5f, Alpha(text));
		Assert.Same(tut.healthText[0], text.renderer.material.mainTexture);
		// With three frames in healthText, the first two placements each move to the next frame.
		// The third fades the last frame and deactivates the object, so i < 3 guards the texture
		// and alpha checks.
		for (int i = 1; i <= 3; i++)
		{
			ManagerValues.tutorialBranchPlaced = true;
			Engine.Run(0.25f);
			Assert.False(ManagerValues.tutorialBranchPlaced);
			// A quarter second into the change the old frame is mid-fade.
			Assert.InRange(Alpha(text), 0.1f, 0.4f);
			Assert.Same(tut.healthText[i - 1], text.renderer.material.mainTexture);
			Engine.Run(0.85f);
			Assert.Equal(i < 3, text.activeSelf);
			if (i < 3) Assert.Same(tut.healthText[i], text.renderer.material.mainTexture);
			if (i < 3) Assert.Equal(0.5f, Alpha(text));
		}
	}

	[Fact]
	public void Tut02PicturesStepOnIconTapSelectionAndPlacements()
	{
		GameObject picture = Scene("Tut02Picture");
		var tut = picture.AddComponent<Tut02Pictures>();
		tut.text = LevelScene.Visual("Tut02Text", picture, 0, 0);
		tut.instructions = LevelScene.Frames("Art", 3);
		tut.instructionsText = LevelScene.Frames("Art", 4);
		Engine.Load();
		// One frame lets the component put the first instruction picture on.
		Engine.Frame();
		Assert.Same(tut.instructions[0], picture.renderer.material.mainTexture);

		// Step one is the icon tap, step two the selection and step three the placement.
		Action[] steps = {
			() => ManagerValues.tut02step01finished = true,
			() => ManagerValues.branchSelected = true,
			() => ManagerValues.tutorialBranchPlaced = true,
		};
		for (int i = 1; i <= 3; i++)
		{
			steps[i - 1]();
			Engine.Run(0.25f);
			// Selection is cleared right away, so it acts as a single tap rather than a held
			// state.
			ManagerValues.branchSelected = false;
			Assert.InRange(Alpha(tut.text), 0.1f, 0.4f);
			Assert.Same(tut.instructionsText[i - 1], tut.text.renderer.material.mainTexture);
			Engine.Run(1.5f);
			Assert.Equal(0.5f, Alpha(tut.text));
			Assert.Same(tut.instructionsText[i], tut.text.renderer.material.mainTexture);
			// instructions has only three frames, so after the third step the picture stays on
			// index 2. For example, i = 3 gives Math.Min(3, 2) = 2.
			Assert.Same(tut.instructions[Math.Min(i, 2)], picture.renderer.material.mainTexture);
		}
		Assert.True(ManagerValues.tut02step02finished);
		Assert.Equal(0.5f, Alpha(picture));

		// After both steps are finished, one more placement fades the picture and hides both the
		// picture and the text within 0.75 s.
		ManagerValues.tutorialBranchPlaced = true;
		Engine.Run(0.25f);
		Assert.InRange(Alpha(picture), 0.1f, 0.4f);
		Engine.Run(0.5f);
		Assert.False(picture.activeSelf);
		Assert.False(tut.text.activeSelf);
	}

	[Fact]
	public void Tut02SelectionRingsPulseAfterStepOneAndStopAfterStepTwo()
	{
		GameObject rings = Scene("SelectionRings");
		rings.AddComponent<Tut02SelectionRings>();
		Engine.Load();
		Engine.Run(1f);
		// Before step one the rings are fully transparent.
		Assert.Equal(0f, Alpha(rings));

		ManagerValues.tut02step01finished = true;
		Engine.Run(1.4f);
		// 1.4 s into the pulse the alpha is near its peak. At 2.7 s it is back near zero.
		Assert.InRange(Alpha(rings), 0.27f, 0.28f);
		Engine.Run(1.3f);
		Assert.InRange(Alpha(rings), 0f, 0.03f);

		ManagerValues.tut02step02finished = true;
		Engine.Run(2f);
		Assert.True(rings.activeSelf);
		// After step two the rings keep fading for a while, then deactivate by 2.8 s with the
		// alpha left at zero.
		Assert.InRange(Alpha(rings), 0.05f, 0.27f);
		Engine.Run(0.8f);
		Assert.False(rings.activeSelf);
		Assert.Equal(0f, Alpha(rings));
	}

	[Fact]
	public void TreatMessagesShowTheirHintsAtTwoToFivePieces()
	{
		GameObject holder = Scene("TreatMessages");
		var messages = holder.AddComponent<TreatMessages>();
		messages.isFirstTreatUnlock = true;
		messages.texPlacement = LevelScene.Frames("Art", 1);
		GameObject[] hints = {
			messages.visualPlacement = LevelScene.Visual("Placement", holder, 0, 0),
			messages.visualTouchBird = LevelScene.Visual("TouchBird", holder, 0, 0),
			messages.visualWildlifeReacts = LevelScene.Visual("WildlifeReacts", holder, 0, 0),
			messages.visualCollectAll = LevelScene.Visual("CollectAll", holder, 0, 0),
		};
		Engine.Load();
		// The first treat shows no hint; hints[n - 2] belongs to the nth treat.
		ManagerValues.TreatPlaced();
		Engine.Run(1f);
		Assert.All(hints, h => Assert.False(h.activeSelf));
		Assert.Same(messages.texPlacement[0], hints[0].renderer.material.mainTexture);

		for (int n = 2; n <= 6; n++)
		{
			ManagerValues.TreatPlaced();
			// Traced: n = 2 shows hints[0] with nothing to hide. n = 3 hides hints[0] and shows
			// hints[1]. n = 6 hides hints[3] and shows nothing.
			GameObject shown = n <= 5 ? hints[n - 2] : null, gone = n >= 3 ? hints[n - 3] : null;
			Engine.Run(0.25f);
			// When a hint is leaving, its fade-out is checked first; otherwise the incoming hint
			// is checked mid fade-in.
			Assert.InRange(Alpha(gone ?? shown), 0.1f, 0.4f);
			if (gone != null) Engine.Run(0.5f);
			if (gone != null) Assert.False(gone.activeSelf);
			if (gone != null && shown != null) Assert.InRange(Alpha(shown), 0.1f, 0.45f);
			Engine.Run(0.5f);
			// Exactly one hint, or none after the sixth treat, may be active at the end of each
			// step.
			for (int i = 0; i < 4; i++) Assert.Equal(hints[i] == shown, hints[i].activeSelf);
			if (shown != null) Assert.Equal(0.5f, Alpha(shown));
		}
	}

	[Fact]
	public void Tut01TreeHealthPulsesFromFourBranchesUntilTheFifth()
	{
		GameObject health = Scene("Tut01TreeHealth");
		var tut = health.AddComponent<Tut01TreeHealth>();
		tut.fill = LevelScene.Visual("Fill", health, 0, 0);
		tut.ring = LevelScene.Visual("Ring", health, 0, 0);
		Engine.Load();
		for (int i = 0; i < 3; i++) BranchAttached();
		Engine.Run(0.5f);
		Assert.False(tut.ring.activeSelf);

		BranchAttached();
		// The fourth branch starts the ring pulsing: its alpha swings by 0.35 to 0.4 over the
		// sampled 2.5 s.
		Assert.InRange(Swing(tut.ring), 0.35f, 0.4f);
		Assert.True(tut.fill.activeSelf);

		BranchAttached();
		Engine.Run(1.1f);
		// A second after the fifth branch the fill no longer changes alpha at all.
		Assert.Equal(0f, Swing(tut.fill));
	}

	/// <summary>How far the alpha swings over 2.5 s.</summary>
	static float Swing(GameObject go)
	{
		float min = 1, max = 0;
		// 150 frames at the default 1/60 s frame time cover 2.5 s. The value assumes frameTime is
		// back at 1/60.
		for (int i = 0; i < 150; i++)
		{
			Engine.Frame();
			min = Math.Min(min, Alpha(go));
			max = Math.Max(max, Alpha(go));
		}
		return max - min;
	}

	[Fact]
	public void Tut02PlantParticlesStopOnStepOneAndGoAfterFiveSeconds()
	{
		GameObject seeds = Scene("Seeds");
		var tut = seeds.AddComponent<Tut02PlantParticles>();
		tut.particles = seeds.AddComponent<ParticleSystem>();
		Engine.Load();
		ManagerValues.tut02step01finished = true;
		Engine.Run(4.9f);
		// Step one stops emission at once, but the object is only removed about five seconds
		// later.
		Assert.False(tut.particles.enableEmission);
		Assert.True(seeds.activeSelf);
		Engine.Run(0.2f);
		Assert.False(seeds.activeSelf);
	}

	[Fact]
	public void TutMushroomInstructionsStepOnSelectionsAndPlacementsAndShowThePictureFromTheFourthText()
	{
		GameObject picture = Scene("MushroomPicture");
		var tut = picture.AddComponent<TutMushroomInstructions>();
		tut.text = LevelScene.Visual("MushroomText", picture, 0, 0);
		tut.instructions = LevelScene.Frames("Art", 3);
		tut.instructionsText = LevelScene.Frames("Art", 5);
		tut.shiftY = 20;
		Engine.Load();
		Engine.Frame();
		// The text's starting height is stored so the shift by shiftY can be checked after the
		// four steps.
		float textY = tut.text.transform.position.y;
		Action select = () => ManagerValues.branchSelected = true, place = () => ManagerValues.tutorialBranchPlaced = true;
		Action[] steps = { select, place, select, place };
		for (int i = 1; i <= 4; i++)
		{
			steps[i - 1]();
			// Selection is held for 0.1 s only, then cleared, as a tap would be.
			Engine.Run(0.1f);
			ManagerValues.branchSelected = false;
			Engine.Run(1.5f);
			Assert.Same(tut.instructionsText[i], tut.text.renderer.material.mainTexture);
			Assert.False(ManagerValues.tutorialBranchPlaced);
		}
		// After the fourth text the text has moved up by exactly shiftY, 20 units.
		Assert.Equal(textY + 20, tut.text.transform.position.y);
		Assert.Same(tut.instructions[1], picture.renderer.material.mainTexture);
		Assert.Equal(0.5f, Alpha(picture));

		// A fifth placement ends the tutorial and hides both visuals within 0.6 s.
		place();
		Engine.Run(0.6f);
		Assert.False(picture.activeSelf);
		Assert.False(tut.text.activeSelf);
	}
}
