/*
 * Builds bare game objects with the layout, atlas, texture-swap, hide and turning components,
 * loads the Engine, steps it with Frame or Run and checks positions, scales, UVs, textures and
 * angles. Each test calls Engine.Reset with a screen size first, adds every component before
 * Engine.Load and asserts only after at least one frame. The texture test changes static
 * ManagerValues state and clears its flags at the end.
 */
using UnityEngine;
using Xunit;

/// <summary>Layout follows the screen height, atlas cells, the texture swap on a death, TurnMeOffPlease.</summary>
public class LayoutTests
{
	static readonly Vector2[] quadUV = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };

	[Fact]
	public void PositionsAndScalesFollowAScreen900High()
	{
		Engine.Reset(1024, 900);
		var corner = new GameObject("TopLeftButton");
		corner.AddComponent<BoxCollider>().size = new Vector3(100, 40, 10);
		var topLeft = corner.AddComponent<ScreenOffset>();
		topLeft.fromLeft = topLeft.fromTop = true;
		topLeft.offsetSides = 20;
		topLeft.offsetUpDown = 10;
		var other = new GameObject("BottomRightButton");
		other.transform.localScale = new Vector3(2, 2, 1);
		other.AddComponent<BoxCollider>().size = new Vector3(100, 40, 10);
		// With fromLeft and fromTop left false, this button is measured from the right and bottom
		// edges, as its expected position shows.
		var bottomRight = other.AddComponent<ScreenOffset>();
		bottomRight.offsetSides = 20;
		bottomRight.offsetUpDown = 10;
		var scaled = new GameObject("Scaled");
		scaled.transform.localScale = new Vector3(2, 3, 4);
		scaled.AddComponent<ScaleForScreenSize>();
		var moved = new GameObject("Moved");
		moved.transform.localPosition = new Vector3(100, -50, 7);
		moved.AddComponent<RepositionForScreenSize>();
		Engine.Load();
		Engine.Frame();

		// The expectations scale the offsets by 1.5 (20 to 30, 10 to 15) and add the collider's
		// half size unscaled: 50 by 20 here, 100 by 40 for the button at scale 2. Both are counted
		// in from the edges at ±512 and ±450.
		Assert.Equal(new Vector3(-512 + 30 + 50, 450 - 15 - 20, 0), corner.transform.position);
		Assert.Equal(new Vector3(512 - 30 - 100, -450 + 15 + 40, 0), other.transform.position);
		// The same 1.5 applies to x and y of scale and position (2 to 3, 3 to 4.5, 100 to 150, -50
		// to -75), while z is left alone.
		Assert.Equal(new Vector3(3, 4.5f, 4), scaled.transform.localScale);
		Assert.Equal(new Vector3(150, -75, 7), moved.transform.localPosition);
	}

	static MeshFilter Sprite(string name, Mesh quad)
	{
		var go = new GameObject(name);
		var filter = go.AddComponent<MeshFilter>();
		filter.sharedMesh = quad;
		var atlas = go.AddComponent<AtlasSprite>();
		atlas.numCellsHor = 4;
		atlas.numCellsVer = 2;
		return filter;
	}

	/// <summary>The quad's UVs shrunk to one cell of the 4 x 2 sheet, cells counted from the top left.</summary>
	static Vector2[] Cell(int col, int row)
	{
		var uv = new Vector2[4];
		// For example, Cell(3, 2) gives u from 0.5 to 0.75 and v from 0 to 0.5: the third column
		// of the lower row, since row 1 takes the top half of v.
		for (int i = 0; i < 4; i++) uv[i] = new Vector2(quadUV[i].x * 0.25f + (col - 1) * 0.25f, quadUV[i].y * 0.5f + 0.5f - (row - 1) * 0.5f);
		return uv;
	}

	[Fact]
	public void AtlasSpriteShowsTheChosenCellOrARandomOne()
	{
		Engine.Reset(1024, 600);
		Random.InitState(4);
		var quad = new Mesh { uv = quadUV };
		MeshFilter chosen = Sprite("Chosen", quad);
		chosen.GetComponent<AtlasSprite>().displayCellHor = 3;
		chosen.GetComponent<AtlasSprite>().displayCellVer = 2;
		MeshFilter random = Sprite("Random", quad);
		var atlas = random.GetComponent<AtlasSprite>();
		atlas.pickRandom = true;
		atlas.minCell = 2;
		atlas.maxCell = 7;
		using var log = new LogCapture();
		Engine.Load();
		Engine.Frame();

		Assert.Equal(Cell(3, 2), chosen.mesh.uv);
		// Both sprites share this mesh, so its UVs staying as they were shows each sprite changed
		// a mesh of its own.
		Assert.Equal(quadUV, quad.uv);
		string picked = log.lines.Find(l => l.StartsWith("randomCell = "));
		// The logged line starts with the 13-character prefix randomCell = followed by the number.
		int cell = int.Parse(picked.Substring(13));
		Assert.InRange(cell, 2, 7);
		// Cells are numbered across rows from 1: cell 6 is column (6 - 1) % 4 + 1 = 2 of row (6 -
		// 1) / 4 + 1 = 2.
		Assert.Equal(Cell((cell - 1) % 4 + 1, (cell - 1) / 4 + 1), random.mesh.uv);
	}

	[Fact]
	public void TextureSwapsToHighResOnADeathAndBackWhenTheTreeIsViewedAgain()
	{
		Engine.Reset(1024, 600);
		new GameObject("Managers").AddComponent<ManagerValues>().leavesRequiredToWin = 99;
		var shared = new Material("TreeFlowers");
		var flowers = new GameObject("TreeFlowers");
		flowers.AddComponent<Renderer>().sharedMaterial = shared;
		var swapper = flowers.AddComponent<TextureSwapper>();
		swapper.lowRes = new Texture2D(4, 4, TextureFormat.RGB24, false);
		swapper.highRes = new Texture2D(8, 8, TextureFormat.RGB24, false);
		Engine.Load();
		Engine.Run(0.5f);
		Assert.Same(swapper.lowRes, shared.mainTexture);

		ManagerValues.DeadPlant(-60, -250);
		Engine.Run(0.5f);
		Assert.Same(swapper.highRes, shared.mainTexture);
		ManagerValues.viewTreeAgain = true;
		Engine.Frame();
		Assert.Same(swapper.lowRes, shared.mainTexture);
		// These ManagerValues fields are static and outlive the test, so they are set back to
		// false for the tests that follow.
		ManagerValues.aPlantDied = ManagerValues.viewTreeAgain = false;
	}

	[Fact]
	public void TurnMeOffPleaseHidesTheRenderer()
	{
		Engine.Reset(1024, 600);
		var go = new GameObject("Hint");
		go.AddComponent<Renderer>();
		go.AddComponent<TurnMeOff>();
		Engine.Load();
		Engine.Frame();
		go.SendMessage("TurnMeOffPlease");
		Assert.False(go.renderer.enabled);
		Assert.True(go.activeSelf);
	}

	[Fact]
	public void GlowsTurnByFrameTimeAndDepthsFollowTheTreeAndPlants()
	{
		Engine.Reset(1024, 600);
		var cloud = new GameObject("Cloud");
		cloud.AddComponent<Rotation>();
		var glow = new GameObject("MushroomGlow").AddComponent<MushroomGlowRotation>();
		glow.glowBack = new GameObject("Back");
		glow.glowFront = new GameObject("Front");
		var trunk = new GameObject("Trunk");
		trunk.AddComponent<MoveToTreeZaxis>();
		var stem = new GameObject("Stem");
		stem.AddComponent<MoveToPlantZaxis>();
		Engine.Load();
		Engine.Run(1f);
		// These are the degrees expected after one second; the 1 rounds both sides to one decimal
		// place.
		Assert.Equal(10f, Angle(cloud), 1);
		Assert.Equal(10f, Angle(glow.glowBack), 1);
		Assert.Equal(-15f, Angle(glow.glowFront), 1);
		Assert.Equal(ManagerValues.treeZaxis, trunk.transform.position.z);
		Assert.Equal(ManagerValues.plantZaxis, stem.transform.position.z);
	}

	/// <summary>The turn about z in degrees, from where the object's x axis points.</summary>
	static float Angle(GameObject go)
	{
		// Atan2 of where x points gives -180 to 180 degrees and reads true only for a turn about
		// z: 10 degrees puts x at (0.985, 0.174), which gives 10 back.
		Vector3 x = go.transform.rotation * Vector3.right;
		return (float)(System.Math.Atan2(x.y, x.x) * 180 / System.Math.PI);
	}
}
