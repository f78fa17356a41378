/*
 * Builds one level entirely in code and gives the host simple pointer controls to play it. Build
 * resets the engine, seeds Unity's random generator, then adds the managers (camera, touch input,
 * audio and the branch manager holding every piece prefab), the tree's connectors, the ground
 * objects and the win effects, in that order, keeping references the caller reads afterwards.
 * Small helpers (Obj, Visual, Box, Connection, Art, Frames) make every object. Piece, Pieces and
 * Treat share the setup that all queue pieces need, and each piece ends as a prefab through
 * Engine.MakePrefab. Press, Glide and Release feed the pointer through Input.HostPointer and
 * advance frames, so press, motion and release reach the scripts on separate frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level's scene, built in code as its inspector would set it, with blank placeholder art
/// (plain materials, blank textures). Screen pixels map one to one onto world units, the screen's
/// centre at the origin. Layers: 8 what the player touches, 9 the light colliders that cast
/// shadows on the plants, 10 the tree's and pieces' connectors, 12 the flowers butterflies take,
/// 2 what the pointer ignores.
/// </summary>
public class LevelScene
{
	/// <summary>
	/// EasyTouch is given the mask 1 &lt;&lt; Touchable, which is 256, so a press can pick only
	/// layer-8 colliders, never connectors, light colliders or flowers.
	/// </summary>
	public const int Touchable = 8, Light = 9, Connector = 10, FlowerLayer = 12, IgnorePointer = 2;

	/// <summary>
	/// Filled in while building so a caller can inspect them after Build returns; Program reads the
	/// three tree connectors' bounds from these.
	/// </summary>
	public ManagerValues values;
	public ManagerBranches branches;
	public PlantControl plant;
	public MushroomControl mushroom;
	public GameObject treeRight, treeLeft, treeCrown;

	/// <summary>Builds the scene of the named level (the engine is reset first); call Engine.Load to start it.</summary>
	public static LevelScene Build(string level = "GameLevel05", int seed = 5)
	{
		Engine.Reset(1024, 600, level);
		// Seeding before anything is built means the same level name and seed give the same random
		// draws from here on.
		UnityEngine.Random.InitState(seed);
		var scene = new LevelScene();
		scene.BuildManagers(level);
		scene.BuildTree();
		scene.BuildGround();
		scene.BuildWin();
		return scene;
	}

	void BuildManagers(string level)
	{
		// The MainCamera tag makes this Camera.main, which Gesture uses to turn pointer pixels
		// into world points.
		GameObject camera = Obj("Main Camera", null, 0, 0, -1000);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Obj("EasyTouch", null, 0, 0, 0).AddComponent<EasyTouch>().pickLayers = 1 << Touchable;
		var audio = Obj("AudioController", null, 0, 0, 0).AddComponent<AudioController>();
		// These names loop until stopped; any other sound played by name lasts soundLength
		// seconds.
		audio.loopingItems = new[] { "LastLevelAmbient", "BeesBuzzing", "BabiesChirping" };

		GameObject managers = Obj("Managers", null, 0, 0, 0);
		values = managers.AddComponent<ManagerValues>();
		values.leavesRequiredToWin = 7;
		values.treeFlowersColor = "pink";
		// Only the exact name "GameLevel34" counts as the last level.
		values.isLastLevel = level == "GameLevel34";
		managers.AddComponent<ManagerLevels>().thisLevel = level;
		managers.AddComponent<ManagerColors>().branchColor = new Color(0.45f, 0.3f, 0.2f);
		var flowers = managers.AddComponent<ManagerTreeFlowers>();
		flowers.matTreeFlowers01pinkAtlasHighRes = new Material("TreeFlowers01pinkHigh");
		flowers.matTreeFlowers01pinkAtlasLowRes = new Material("TreeFlowers01pinkLow");
		var sound = managers.AddComponent<ManagerSound>();
		sound.soundSelect = new AudioClip("Select");
		sound.soundAttach = new AudioClip("Attach");
		var music = managers.AddComponent<ManagerMusic>();
		music.music = "Peaceful";
		music.audioControllerLocal = audio;

		GameObject positioner = Obj("ConnectionPositioner", null, 0, 0, -290);
		var indicator = managers.AddComponent<ManagerIndicator>();
		indicator.connection_Positioner = positioner;
		indicator.connection_Visual = Visual("ConnectionVisual", positioner, 0, 0);

		branches = managers.AddComponent<ManagerBranches>();
		// BranchAttach.Start adds numLeaves times limbLengthMultiplier to the queued leaf count:
		// Limb01 adds 6, Limb02 4.5, Limb03 5, each branch 2 and each stick 1.
		branches.limbs = new[] { Branch("Limb01", 4, 1.5f), Branch("Limb02", 3, 1.5f), Branch("Limb03", 4, 1.25f) };
		branches.branches = new[] { Branch("Branch01", 2, 1f), Branch("Branch02", 2, 1f) };
		branches.sticks = new[] { Branch("Stick01", 1, 1f), Branch("Stick02", 1, 1f) };
		branches.treats = new[] { Bird(), Butterfly(), BeeHive(), Nest(), Woodpecker() };
		// An empty array, not null, so code that walks the tutorial branches finds none.
		branches.tutBranches = new GameObject[0];
	}

	/// <summary>The trunk's two sides and its crown: Tree colliders on layer 10 with their connection data.</summary>
	void BuildTree()
	{
		GameObject tree = Obj("Tree", null, -150, -50, ManagerValues.treeZaxis);
		Visual("TreeVisual", tree, 0, 0);
		// The arguments are local position, box size, perpendicular, colliderSize 40 and angle 0.
		// A branch has connectAngle 90, so its folded gap is 0 against TrunkRight, 180 against
		// TrunkLeft and 90 against Crown; each must still come under perpendicularThreshold to
		// attach.
		treeRight = Connection("TrunkRight", "Tree", tree, 20, 0, new Vector3(20, 300, 20), 90, 40, 0);
		treeLeft = Connection("TrunkLeft", "Tree", tree, -20, 0, new Vector3(20, 300, 20), -90, 40, 0);
		treeCrown = Connection("Crown", "Tree", tree, 0, 160, new Vector3(60, 20, 20), 180, 40, 0);
	}

	/// <summary>A plant under the tree, a mushroom beside it, and flowers the butterflies perch on.</summary>
	void BuildGround()
	{
		GameObject plantObject = Obj("Plant", null, -60, -250, ManagerValues.plantZaxis);
		plant = plantObject.AddComponent<PlantControl>();
		plant.flower = Visual("PlantFlower", plantObject, 0, 10);
		plant.cameraTarget = Obj("CameraTarget", plantObject, 0, 50, 0);
		plant.popParticles = Obj("PopParticles", plantObject, 0, 10, 0).AddComponent<ParticleSystem>();
		plant.mushroomParticles = Obj("MushroomParticles", plantObject, 0, 10, 0).AddComponent<ParticleSystem>();
		plant.soundPop = new AudioClip("Pop");
		plant.shadowCollision = Box(Obj("ShadowCollision", plantObject, 0, 0, 0), 60, 20);
		// Visual always sets local z to 0, so the next line moves the icon to z -300, in front of
		// the plant.
		plant.icon = Visual("SunIcon", null, -60, -180);
		plant.icon.transform.position = new Vector3(-60, -180, -300);
		var sun = plant.icon.AddComponent<SunIconAppearance>();
		// Twelve blank 1-by-1 textures, one for each brightness step the icon can show.
		sun.fullBright = Art("FullBright");
		sun.tenPercent = Art("TenPercent");
		sun.twentyPercent = Art("TwentyPercent");
		sun.thirtyPercent = Art("ThirtyPercent");
		sun.fortyPercent = Art("FortyPercent");
		sun.fiftyPercent = Art("FiftyPercent");
		sun.sixtyPercent = Art("SixtyPercent");
		sun.seventyPercent = Art("SeventyPercent");
		sun.eightyPercent = Art("EightyPercent");
		sun.ninetyPercent = Art("NinetyPercent");
		sun.ninetyFivePercent = Art("NinetyFivePercent");
		sun.fullBlack = Art("FullBlack");
		// The sun icon itself has no collider; this separate layer-8 box at the same spot is what
		// a press picks.
		plant.iconCollision = Obj("PlantIcon", null, -60, -180, -300);
		plant.iconCollision.layer = Touchable;
		Box(plant.iconCollision, 40, 40);
		var reappear = plant.iconCollision.AddComponent<IconReappear>();
		reappear.sunIcon = plant.icon;
		reappear.xylophoneNote = 3;

		GameObject mushroomObject = Obj("Mushroom", null, 100, -250, ManagerValues.plantZaxis);
		// This box stays on the default layer, so EasyTouch never picks the mushroom.
		Box(mushroomObject, 40, 40);
		mushroom = mushroomObject.AddComponent<MushroomControl>();
		// The visual sits under ScaleMaster, so scaling ScaleMaster resizes the mushroom while the
		// glow and sparkles, on the root, keep their size.
		mushroom.ScaleMaster = Obj("ScaleMaster", mushroomObject, 0, 0, 0);
		mushroom.mushroom = Visual("MushroomVisual", mushroom.ScaleMaster, 0, 0);
		mushroom.glow = Visual("MushroomGlow", mushroomObject, 0, 0);
		mushroom.shadowSparkle = Obj("ShadowSparkle", mushroomObject, 0, 0, 0).AddComponent<ParticleSystem>();
		mushroom.scaleSparkle = Obj("ScaleSparkle", mushroomObject, 0, 0, 0).AddComponent<ParticleSystem>();
		mushroom.finishedSparkle = Obj("FinishedSparkle", mushroomObject, 0, 0, 0).AddComponent<ParticleSystem>();
		mushroom.soundGrow = new AudioClip("Grow");

		// Each row is an x, y pair; GetLength(0) is 3, giving Flower1 at (-260, 120), Flower2 at
		// (-40, 190) and Flower3 at (160, 110).
		float[,] perches = { { -260, 120 }, { -40, 190 }, { 160, 110 } };
		for (int i = 0; i < perches.GetLength(0); i++)
		{
			GameObject flower = Obj("Flower" + (i + 1), null, perches[i, 0], perches[i, 1], ManagerValues.treeFlowersZaxis);
			flower.tag = "Flower";
			flower.layer = FlowerLayer;
			Box(flower, 30, 30);
			flower.AddComponent<ButterflyPerch>();
		}
	}

	/// <summary>The win: the treat lobbed to its slot, the sparkles' path and the victory rays.</summary>
	void BuildWin()
	{
		GameObject unlockObject = Obj("TreatUnlock", null, 0, 0, -300);
		var unlock = unlockObject.AddComponent<TreatUnlock>();
		unlock.visualHolder = Obj("VisualHolder", unlockObject, 0, 0, 0);
		unlock.visual = Visual("TreatVisual", unlock.visualHolder, 0, 0);
		// The slot has no parent, so (300, 200) is a world position.
		unlock.target = Obj("TreatSlot", null, 300, 200, -300).transform;
		unlock.textCongratulations = Visual("TextCongratulations", unlockObject, 0, 120);
		unlock.textMessage = Visual("TextMessage", unlockObject, 0, 80);
		unlock.glowHolder = Obj("GlowHolder", unlock.visualHolder, 0, 0, 0);
		unlock.glowBack = Visual("GlowBack", unlock.glowHolder, 0, 0);
		unlock.glowFront = Visual("GlowFront", unlock.glowHolder, 0, 0);
		// One texture each, for the bird treat only.
		unlock.treatTex = new Texture[] { Art("TreatBird") };
		unlock.textTex = new Texture[] { Art("TextBird") };

		GameObject sparkles = Obj("WinSparkles", null, -150, -200, -250);
		var path = sparkles.AddComponent<PutOnPath>();
		path.sparkles = sparkles.AddComponent<ParticleSystem>();
		// Three waypoints rising from (-150, -200) to (-150, 150), bowing to x -100 at y 0; the
		// tree stands at x -150.
		path.path = new[] { Obj("Path1", null, -150, -200, -250).transform, Obj("Path2", null, -100, 0, -250).transform, Obj("Path3", null, -150, 150, -250).transform };

		GameObject rays = Obj("VictoryRays", null, -150, 100, 50);
		var victory = rays.AddComponent<TreeVictoryRays>();
		victory.backFace = Visual("RaysBack", rays, 0, 0);
		victory.frontFace = Visual("RaysFront", rays, 0, 0);
	}

	/// <summary>A limb, branch or stick: its root is touched, its connector at its base, its shadow's light collider below it, its end and body take other pieces.</summary>
	static GameObject Branch(string name, int leaves, float length)
	{
		GameObject root = Piece(name);
		var piece = root.AddComponent<BranchAttach>();
		piece.numLeaves = leaves;
		piece.limbLengthMultiplier = length;
		// The parent connector lands at local x -60, the left end of the 120-wide root box.
		Pieces(piece, root, 90, 20);
		// Both connectors hang from the visual and carry tags equal to their names, which
		// BranchAttach checks. With colliderSize 20 they take a branch (connectSize 20) or a treat
		// (connectSize 10), since the test is connectSize <= colliderSize.
		Connection("ConnectColliderEnd", "ConnectColliderEnd", piece.visual, 60, 0, new Vector3(20, 20, 10), 0, 20, 90);
		Connection("ConnectColliderBody", "ConnectColliderBody", piece.visual, 0, 0, new Vector3(80, 16, 10), 0, 20, 90);
		piece.shadows = Visual("Shadows", root, 0, -10);
		// The light collider sits on layer 9 under the shadows object, 120 by 20, and is the only
		// entry in lightColliders.
		GameObject light = Obj("LightCollider", piece.shadows, 0, 0, 0);
		light.layer = Light;
		Box(light, 120, 20);
		piece.lightColliders = new[] { light };
		return Engine.MakePrefab(root);
	}

	static GameObject Bird()
	{
		GameObject root = Piece("Bird");
		var bird = root.AddComponent<TreatBirdAttach>();
		bird.meshContainer = Obj("MeshContainer", root, 0, 0, 0);
		// Layer 2 and a trigger box keep the container out of pointer picks while it still has a
		// collider.
		bird.meshContainer.layer = IgnorePointer;
		Box(bird.meshContainer, 40, 40).isTrigger = true;
		// Called after the container exists because the bird's visual is parented to it.
		Treat(bird, root, "TreeHugger", bird.meshContainer);
		bird.visualFlight = Visual("VisualFlight", bird.meshContainer, 0, 0);
		bird.visualGhost = Visual("VisualGhost", bird.meshContainer, 0, 0);
		// Frames yields BirdFlight1, BirdFlight2 and BirdFlight3.
		bird.flightAnimFrames = Frames("BirdFlight", 3);
		bird.soundClip = "BirdFlap";
		return Engine.MakePrefab(root);
	}

	static GameObject Butterfly()
	{
		GameObject root = Piece("Butterfly");
		root.tag = "Butterfly";
		var butterfly = root.AddComponent<TreatButterflyAttach>();
		Treat(butterfly, root, "Butterfly", root);
		butterfly.idleFrame = Art("ButterflyIdle");
		butterfly.flightAnimFrames = Frames("ButterflyFlight", 3);
		return Engine.MakePrefab(root);
	}

	static GameObject BeeHive()
	{
		GameObject root = Piece("BeeHive");
		root.tag = "BeeHive";
		var hive = root.AddComponent<TreatBeeHiveAttach>();
		Treat(hive, root, "BeeHive", root);
		hive.hiveEntrance = Obj("HiveEntrance", root, 5, -10, 0).transform;
		hive.visualBees = new[] { Visual("Bee1", root, 0, 0), Visual("Bee2", root, 0, 0), Visual("Bee3", root, 0, 0) };
		return Engine.MakePrefab(root);
	}

	static GameObject Nest()
	{
		GameObject root = Piece("Nest");
		root.tag = "Nest";
		var nest = root.AddComponent<TreatNestAttach>();
		Treat(nest, root, "Nest", root);
		nest.visualBack = Visual("VisualBack", root, 0, 0);
		// One closed and one open material shared by all three babies.
		var closed = new Material("BabyClosed");
		var open = new Material("BabyOpen");
		GameObject[] holders = new GameObject[3], babies = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Holders sit at local x -20, 0 and 20 (index 0 left, 1 centre, 2 right), at y 5 and z
			// 1.
			holders[i] = Obj("HolderBaby" + i, root, -20 + 20 * i, 5, 1);
			babies[i] = Visual("VisualBaby" + i, holders[i], 0, 0);
			var baby = babies[i].AddComponent<BabyBirdBehavior>();
			baby.matClosed = closed;
			baby.matOpen = open;
		}
		nest.holderBabyLeft = holders[0];
		nest.holderBabyCenter = holders[1];
		nest.holderBabyRight = holders[2];
		nest.visualBabyLeft = babies[0];
		nest.visualBabyCenter = babies[1];
		nest.visualBabyRight = babies[2];
		return Engine.MakePrefab(root);
	}

	static GameObject Woodpecker()
	{
		GameObject root = Piece("Woodpecker");
		var woodpecker = root.AddComponent<TreatWoodpeckerAttach>();
		Treat(woodpecker, root, "TreeHugger", root);
		woodpecker.visualFlight = Visual("VisualFlight", root, 0, 0);
		woodpecker.flightAnimFrames = Frames("WoodpeckerFlight", 3);
		woodpecker.idleAnimFrames = Frames("WoodpeckerPeck", 3);
		return Engine.MakePrefab(root);
	}

	/// <summary>A queue piece's root: touched on layer 8.</summary>
	static GameObject Piece(string name)
	{
		GameObject root = Obj(name, null, 0, 0, 0);
		root.layer = Touchable;
		// Every piece root gets the same 120 by 40 touch box on layer 8, whatever the piece.
		Box(root, 120, 40);
		return root;
	}

	/// <summary>The children every queue piece has: visual, outline and the connector at its base.</summary>
	static void Pieces(TreatAttach piece, GameObject root, int angle, float size)
	{
		piece.visual = Visual("Visual", root, 0, 0);
		piece.outline = Visual("Outline", root, 0, 0);
		piece.parentConnector = Obj("ParentConnector", root, -60, 0, 0);
		piece.connectAngle = angle;
		piece.connectSize = size;
		// Every piece uses the same icon scale of 0.5.
		piece.iconScaleFactor = 0.5f;
	}

	static void Treat(TreatAttach treat, GameObject root, string type, GameObject visualParent)
	{
		// Treats use connectSize 10, half a branch's 20, so they fit any connector that holds a
		// branch.
		Pieces(treat, root, 90, 10);
		treat.treatType = type;
		treat.visual = Visual("Visual", visualParent, 0, 0);
		// Moves the connector from x -60 to x -20, nearer the centre of the treat.
		treat.parentConnector.transform.localPosition = new Vector3(-20, 0, 0);
		// Empty rather than null, so code looping over the light colliders does nothing for
		// treats.
		treat.lightColliders = new GameObject[0];
	}

	/// <summary>The pointer pressed there for a frame.</summary>
	public static void Press(float x, float y)
	{
		// The button goes down and one frame runs, so EasyTouch sees GetMouseButtonDown and raises
		// On_TouchStart on that frame.
		Input.HostPointer(x, y, true);
		Engine.Frame();
	}

	/// <summary>The pointer glides there like a finger, at most 4 pixels a frame.</summary>
	public static void Glide(float x, float y)
	{
		Vector3 from = Input.mousePosition, to = new Vector3(x, y, 0);
		// Steps are the distance divided by 4, rounded up, with at least one step. A move of 10
		// pixels takes 3 frames at about 3.33, 6.67 and 10; no movement still runs one frame.
		int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, to) / 4f));
		for (int i = 1; i <= steps; i++)
		{
			// i / steps reaches exactly 1 on the last step, so the pointer ends on the target with
			// no rounding drift.
			Vector3 p = Vector3.Lerp(from, to, (float)i / steps);
			// The button state is carried over, so a glide while pressed produces drag events and
			// a glide while released only moves the pointer.
			Input.HostPointer(p.x, p.y, Input.GetMouseButton(0));
			Engine.Frame();
		}
	}

	/// <summary>The pointer released where it is, for a frame.</summary>
	public static void Release()
	{
		// Releasing at the current pointer position makes EasyTouch raise its drag-end and
		// touch-up events at the spot where the glide ended.
		Input.HostPointer(Input.mousePosition.x, Input.mousePosition.y, false);
		Engine.Frame();
	}

	/// <summary>A connector collider on layer 10 with its ConnectionColliders.</summary>
	public static GameObject Connection(string name, string tag, GameObject parent, float x, float y, Vector3 size, float perpendicular, float colliderSize, int angle)
	{
		GameObject o = Obj(name, parent, x, y, 0);
		o.tag = tag;
		o.layer = Connector;
		// Box sets depth 20, then the full size vector overrides it, so the depth comes from
		// size.z (20 for the tree, 10 for piece connectors).
		Box(o, size.x, size.y).size = size;
		var connection = o.AddComponent<ConnectionColliders>();
		connection.colliderPerpendicular = perpendicular;
		connection.colliderSize = colliderSize;
		connection.colliderAngle = angle;
		return o;
	}

	public static GameObject Obj(string name, GameObject parent, float x, float y, float z)
	{
		var o = new GameObject(name);
		// Passing false keeps local coordinates, so the position set next is relative to the
		// parent, or world when there is none.
		if (parent != null) o.transform.SetParent(parent.transform, false);
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	/// <summary>An object drawn with a plain material of its own.</summary>
	public static GameObject Visual(string name, GameObject parent, float x, float y)
	{
		GameObject o = Obj(name, parent, x, y, 0);
		// Each visual gets its own material named after the object, so no two renderers share one.
		o.AddComponent<Renderer>().sharedMaterial = new Material(name);
		return o;
	}

	public static BoxCollider Box(GameObject o, float width, float height)
	{
		var box = o.AddComponent<BoxCollider>();
		// Every box is 20 deep, whatever its width and height.
		box.size = new Vector3(width, height, 20);
		return box;
	}

	/// <summary>Blank placeholder art.</summary>
	public static Texture Art(string name)
	{
		// A single RGB24 pixel without mipmaps, named so logs and lookups can tell the textures
		// apart.
		return new Texture2D(1, 1, TextureFormat.RGB24, false) { name = name };
	}

	/// <summary>Blank placeholder frames, numbered from 1.</summary>
	public static Texture[] Frames(string name, int count)
	{
		var frames = new Texture[count];
		// Names count from 1: index 0 becomes name + "1".
		for (int i = 0; i < count; i++) frames[i] = Art(name + (i + 1));
		return frames;
	}
}
