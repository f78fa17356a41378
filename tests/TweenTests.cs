/*
 * Steps tween-driven visuals through long stretches of simulated time. The petal test fixes the
 * random seed and uses a coarse frame time, then follows one spawned clone through its whole life.
 * The Tut03Text test places treats one at a time and checks that each visual fades out and hands
 * over to the next.
 */
using UnityEngine;
using Xunit;

/// <summary>StartPetals registers a perch; a petal comes, drifts down its path, rests on the ground, fades and goes.</summary>
public class PetalTests
{
	[Fact]
	public void APetalDriftsDownRestsFadesAndIsDestroyed()
	{
		Engine.Reset(1024, 600);
		// At 0.05 s a frame, the roughly 214 simulated seconds take about 4300 frames instead of
		// about 12800.
		Engine.frameTime = 0.05f;
		try
		{
			// A fixed seed makes the spawn delay and the drift path the same on every run, so the
			// time and height ranges below hold.
			Random.InitState(3);
			new GameObject("Managers").AddComponent<ManagerValues>().leavesRequiredToWin = 99;
			var holder = new GameObject("TreeFlowerHolder");
			holder.transform.localPosition = new Vector3(40, 120, 0);
			var petal = new GameObject("Petal").AddComponent<PetalPath>();
			petal.visual = new GameObject("visual");
			petal.visual.transform.SetParent(petal.transform, false);
			petal.visual.AddComponent<Renderer>().sharedMaterial = new Material("petal");
			holder.AddComponent<PetalsTrigger>().petal = Engine.MakePrefab(petal.gameObject);
			var pass = new GameObject("FlowerAnimation").AddComponent<PetalStartUpPass>();
			pass.treeFlowerHolder = holder;
			Engine.Load();
			Engine.Frame();

			pass.gameObject.SendMessage("StartPetals");
			// The perch registered is the holder's position, 40 by 120.
			Assert.Equal(new[] { 40f }, ManagerValues.butterflyPerchesX);
			Assert.Equal(new[] { 120f }, ManagerValues.butterflyPerchesY);
			GameObject clone = null;
			// The 31 s cap ends the loop even if no clone ever appears; the range check that
			// follows then fails.
			while (clone == null && Time.time < 31f)
			{
				Engine.Frame();
				clone = GameObject.Find("Petal(Clone)");
			}
			Assert.InRange(Time.time, 10f, 30.1f);
			Material look = clone.GetComponent<PetalPath>().visual.renderer.material;
			Engine.Run(0.5f);
			Assert.Equal(0.5f, look.GetColor("_TintColor").a);
			Engine.Run(19.5f);
			Vector3 ground = clone.transform.position;
			// After 20 s the petal has landed somewhere in this band.
			Assert.InRange(ground.y, -295f, -267f);
			Engine.Run(150f);
			Assert.Equal(ground, clone.transform.position);
			Engine.Run(11f);
			Assert.InRange(look.GetColor("_TintColor").a, 0.1f, 0.4f);
			Engine.Run(2f);
			// Unity's bool conversion is false for a destroyed object, so this checks that the
			// clone was destroyed.
			Assert.False(clone);
		}
		finally
		{
			// frameTime is static, so it is restored for the other tests even when an assertion
			// fails.
			Engine.frameTime = 1f / 60f;
		}
	}
}

/// <summary>Tut03Text fades its visuals out and the next one in as numTotalAdded rises.</summary>
public class Tut03TextTests
{
	[Fact]
	public void EachVisualFadesOutAndTheNextFadesInAsPiecesAreAdded()
	{
		Engine.Reset(1024, 600);
		// numTotalAdded is static and must start at zero for the count of visuals to line up.
		ManagerValues.numTotalAdded = 0;
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var tut = new GameObject("Tut03").AddComponent<Tut03Text>();
		var visuals = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			visuals[i] = new GameObject("visual0" + (i + 1));
			visuals[i].transform.SetParent(tut.transform, false);
			visuals[i].AddComponent<Renderer>().sharedMaterial = new Material("text");
			// Each visual starts at the shown alpha of 0.5.
			visuals[i].renderer.sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, 0.5f));
		}
		tut.visual01 = visuals[0];
		tut.visual02 = visuals[1];
		tut.visual03 = visuals[2];
		tut.visual04 = visuals[3];
		Engine.Load();
		Engine.Run(1f);
		Assert.True(visuals[0].activeSelf);
		Assert.False(visuals[1].activeSelf);

		for (int n = 1; n <= 4; n++)
		{
			ManagerValues.TreatPlaced();
			Engine.Run(0.25f);
			Assert.InRange(visuals[n - 1].renderer.material.GetColor("_TintColor").a, 0.1f, 0.4f);
			Engine.Run(1f);
			Assert.False(visuals[n - 1].activeSelf);
			// The fourth placement hides the last visual with nothing after it.
			if (n < 4) Assert.True(visuals[n].activeSelf);
			if (n < 4) Assert.Equal(0.5f, visuals[n].renderer.material.GetColor("_TintColor").a);
		}
	}
}
