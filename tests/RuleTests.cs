using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The queue's limb caps and branch/stick balance, saving over an unknown stored level, the sun icon's bands and pulse, the plant's shake and the mushroom's skip.</summary>
public class RuleTests
{
	/// <summary>The default level without treats, its queue manager set so, a piece dealt into slot 4 at each slide: all dealt pieces' names in order.</summary>
	static List<string> Deal(int seed, int slides, Action<ManagerBranches> set)
	{
		LevelScene scene = LevelScene.Build("GameLevel05", seed);
		scene.branches.treats = new GameObject[0];
		set(scene.branches);
		Engine.Load();
		Engine.Frame();
		for (int i = 0; i < slides; i++)
		{
			ManagerEvents.SlideDown();
			Engine.Frame();
		}
		return Engine.Objects().Where(o => o.GetComponent<BranchAttach>()).Select(o => o.name.Replace("(Clone)", "")).ToList();
	}

	static IEnumerable<string> Limbs(List<string> dealt) { return dealt.Where(n => n.StartsWith("Limb")).OrderBy(n => n); }

	[Fact]
	public void LimbsComeOnceEachUpToTheCapAndSticksKeepTheirShareOfBranches()
	{
		int[] forced = new int[4];
		foreach (int seed in new[] { 4, 5 })
		{
			List<string> dealt = Deal(seed, 60, b => { });
			Assert.Equal(new[] { "Limb01", "Limb02", "Limb03" }, Limbs(dealt));
			int branches = 0, sticks = 0;
			foreach (string name in dealt.Where(n => !n.StartsWith("Limb")))
			{
				// Until both kinds are out, 3 branches force a stick and 4 sticks a branch; then more
				// than 4 sticks a branch force a branch, fewer than 0.66 a stick.
				float ratio = (float)sticks / branches;
				int rule = branches == 0 || sticks == 0 ? (branches > 2 ? 0 : sticks > 3 ? 1 : -1) : (ratio > 4 ? 2 : ratio < 0.66f ? 3 : -1);
				bool branch = name.StartsWith("Branch");
				if (rule >= 0)
				{
					forced[rule]++;
					Assert.Equal(rule == 1 || rule == 2, branch);
				}
				if (branch) branches++;
				else sticks++;
			}
		}
		Assert.DoesNotContain(0, forced);
		List<string> two = Limbs(Deal(1, 30, b => b.maxNumLimbs = 2)).ToList();
		Assert.Equal(2, two.Distinct().Count());
		Assert.Equal(2, two.Count);
		Assert.All(Deal(1, 30, b => b.noBranches = true), n => Assert.DoesNotContain("Branch", n));
	}

	[Fact]
	public void AnUnknownStoredLevelIsLoggedAndAnyFinishedLevelReplacesIt()
	{
		PlayerPrefs.DeleteAll();
		try
		{
			PlayerPrefs.SetString("highestLevelCompleted", "Bogus");
			Engine.Reset(1024, 600, "GameLevel01");
			var managers = new GameObject("Managers");
			managers.AddComponent<ManagerValues>().leavesRequiredToWin = 1;
			managers.AddComponent<ManagerLevels>().thisLevel = "GameLevel01";
			Engine.Frame();
			using (var log = new LogCapture())
			{
				ManagerValues.leafCount = 1;
				Engine.Run(0.1f);
				Assert.True(log.Has("Error with highest level number assignment!"));
			}
			Assert.Equal("GameLevel01", PlayerPrefs.GetString("highestLevelCompleted"));
		}
		finally
		{
			PlayerPrefs.DeleteAll();
		}
	}

	[Fact]
	public void TheSunIconShowsTenthsOfTheLimitAndPulsesFromEightTenths()
	{
		LevelScene scene = LevelScene.Build();
		Engine.Load();
		Engine.Frame();
		GameObject icon = scene.plant.icon;
		Material look = icon.renderer.material;
		float limit = ManagerValues.shadowLimit;
		icon.SendMessage("UpdateIcon", 0f);
		Assert.Equal("FullBright", look.mainTexture.name);
		string[] bands = { "Ten", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety", "NinetyFive" };
		for (int i = 0; i < 10; i++)
		{
			icon.SendMessage("UpdateIcon", (i + 0.5f) * limit / 10);
			Assert.Equal(bands[i] + "Percent", look.mainTexture.name);
		}

		icon.SendMessage("UpdateIcon", 0.75f * limit);
		Engine.Run(5f);
		Assert.Equal(0f, look.GetColor("_TintColor").a);
		icon.SendMessage("UpdateIcon", 0.85f * limit);
		Engine.Run(1f);
		float low = 1, high = 0;
		for (int i = 0; i < 180; i++)
		{
			Engine.Frame();
			low = Mathf.Min(low, look.GetColor("_TintColor").a);
			high = Mathf.Max(high, look.GetColor("_TintColor").a);
		}
		Assert.InRange(low, 0.19f, 0.21f);
		Assert.InRange(high, 0.49f, 0.5f);

		icon.SendMessage("UpdateShadowLimit", 2 * limit);
		Assert.Equal("FiftyPercent", look.mainTexture.name);
	}

	/// <summary>Shadows are checked at the plant: the flower's largest sideways offset over 0.8 s. The lights then go out, as placed pieces' do.</summary>
	static float Shake(PlantControl plant, params GameObject[] lights)
	{
		float home = plant.flower.transform.position.x, most = 0;
		ManagerEvents.CheckShadows(plant.transform.position.x);
		for (int i = 0; i < 48; i++)
		{
			Engine.Frame();
			most = Mathf.Max(most, Mathf.Abs(plant.flower.transform.position.x - home));
		}
		foreach (GameObject light in lights) light.SetActive(false);
		return most;
	}

	[Fact]
	public void AShakeFollowsTheClampedChangeAndAMushroomSkipsTheNextCount()
	{
		LevelScene scene = LevelScene.Build();
		PlantControl plant = scene.plant;
		plant.transform.localScale = new Vector3(2, 2, 1);
		Engine.Load();
		Engine.Frame();
		Material look = plant.icon.renderer.material;
		// 60 rays under the scaled plant: 2 shaded is a change of 1/30, raised to 0.15: 4 × 2 × 0.3.
		Assert.InRange(Shake(plant, Play.Lights(-59, -100, 2, 1)), 1.25f, 2.4f);
		// Two shadows over it all is a change of 2, cut to 0.5: 4 × 2 × 1.
		Assert.InRange(Shake(plant, Play.Lights(-59, -100, 120, 2)), 4.1f, 8f);

		ManagerEvents.MushroomActivated(-60);
		GameObject[] light = Play.Lights(-59, -100, 120, 1);
		Assert.Equal(0f, Shake(plant));
		Assert.Equal("FullBright", look.mainTexture.name);
		Assert.InRange(Shake(plant, light), 4.1f, 8f);
		Assert.Equal("ThirtyPercent", look.mainTexture.name);
	}
}
