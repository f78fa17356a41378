/*
 * Holds the current level's state in static fields that other scripts read and set, and resets it
 * in Awake from inspector settings. Other code reports events through the static methods. A branch
 * or treat grows the connection arrays, lowers the z offsets and raises the attach-sound flag. A
 * butterfly perch grows the perch arrays, and a dead plant is recorded with a point. FixedUpdate
 * runs a pending shadow check or, once enough leaves are counted with no plant dead, finishes the
 * tree and saves progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManagerValues : MonoBehaviour {

	/// <summary>
	/// Inspector settings for this level; Awake copies them into statics, so changing them after
	/// Awake has no effect on the statics.
	/// </summary>
	public int leavesRequiredToWin;
	public bool useTreeFlowersTier1;
	public bool useTreeFlowersTier2;
	public string treeFlowersColor;

	/// <summary>
	/// Each instance bool on these lines is mirrored into the static on the same line during Awake.
	/// </summary>
	public bool showTutorial01;		public static bool showTut01;
	public bool showTutorial02;		public static bool showTut02;
	public bool showTutorial03;		public static bool showTut03;
	public bool showTutorial04;		public static bool showTut04;
	public bool showTutorialBird;	public static bool showTutBird;
	public bool isLastLevel;		public static bool isLastLevelGlobal;

	public static int leavesRequired;
	public static float numStepsJustAdded;

	public static bool showTreeFlowersTier1;
	public static bool showTreeFlowersTier2;
	public static string treeFlowersColorGlobal;

	/// <summary>
	/// Parallel arrays with one entry per placed branch: index i of X, Y and angle describe the
	/// same branch, and the private length keeps them in step.
	/// </summary>
	public static float[] connectionsX;
	public static float[] connectionsY;
	public static float[] connectionsAngle;
	private static int connectionsArrayLength;

	/// <summary>
	/// Treat positions, kept like the branch arrays but filled only by the TreatPlaced overload
	/// that takes coordinates.
	/// </summary>
	public static float[] connectionsTreatsX;
	public static float[] connectionsTreatsY;
	private static int connectionsTreatsArrayLength;

	public static float shadowLimit = 4.75f;

	public static float indicatorAlpha;



	public static float limbLengthBonusStep = 0.5f;

	public static float branchZaxis;

	/// <summary>
	/// Absolute z positions; MoveToTreeZaxis and MoveToPlantZaxis place objects at treeZaxis and
	/// plantZaxis on Start.
	/// </summary>
	public static int treeZaxis = 10;
	public static int plantZaxis = 400;
	/// <summary>
	/// Each branch or treat placement lowers branchZaxis by this amount, so after two branches and
	/// one treat it is -1.5.
	/// </summary>
	private static float decrementZaxis = 0.5f;
	public static float limbsZaxis = -100f;
	public static float branchesZaxis = -120f;
	public static float sticksZaxis = -140f;
	public static float shadowsLimbsZaxis = 280f;
	public static float shadowsBranches02to03bZaxis = 260f;
	public static float shadowsBranches04to09Zaxis = 240f;
	public static float shadowsSticksZaxis = 220f;
	public static float treeFlowersZaxis = -200f;
	public static float petalsZaxis = -220f;
	public static float treatsZaxis = -280f;


	public static float placementOffset;
	public static float placementTreatOffset;
	/// <summary>
	/// Per-placement steps: placementOffset moves by -0.01 for each branch, placementTreatOffset by
	/// -0.5 for each treat placed with coordinates.
	/// </summary>
	public static float decrementPlacementOffset = -0.01f;
	public static float decrementPlacementTreatOffset = -0.5f;

	/// <summary>
	/// Sum of NumLeaves times LimbLengthMultiplier over placed branches; FixedUpdate compares it
	/// with leavesRequired and zeroes it when the tree finishes.
	/// </summary>
	public static float leafCount;

	public static bool treeFinished;
	public static bool branchSelected;
	public static bool hideWand;
	public static bool zoomInDoor;
	// time that it takes to zoom through the door and transition to new scene
	public static float timeToDoor = 3.5f;

	//delay time before transitioning to new scene
	public static float sceneChangeDelay = 1.0f; 
	public static float mostRecentAttachX;
	/// <summary>
	/// Raised by the placement methods; FixedUpdate runs the shadow check at mostRecentAttachX and
	/// clears the flag.
	/// </summary>
	public static bool checkShadows;

	public static bool aPlantDied;
	public static bool popPlant;
	public static bool showFailButtons;

	public static bool viewTreeAgain;
	public static bool viewingTree;

	/// <summary>
	/// Requests that the sound manager's Update reads and clears; setting one twice before that
	/// Update still plays the sound once.
	/// </summary>
	public static bool playSoundSelect;
	public static bool playSoundAttach;
	public static bool playSoundReturn;

	public static bool gameMuted;
	public static bool soundsMuted;
	public static bool musicMuted;

	public static bool gamePaused;

	public static float zoomX;
	public static float zoomY;

	public static string currentLevel;
	public static string previewLevel;

	public static bool deadPlantRetryFade;

	public static bool comingFromLevels;

	/// <summary>
	/// Perch arrays share butterflyPerchesArrayLength, and index i of all three is the same perch.
	/// </summary>
	public static float[] butterflyPerchesX;
	public static float[] butterflyPerchesY;
	public static bool[] perchAvailable;

	public static int butterflyPerchesArrayLength;

	public static bool tut01step01finished;
	public static bool tutorialBranchSelected;
	public static bool tutorialBranchPlaced;
	
	public static bool tut02step01finished;
	public static bool tut02step02finished;
	public static bool tut02step03finished;
	
	public static bool tut03step01finished;
	public static bool tut03step02finished;
	public static bool tut03step03finished;

	public static int numBranchesAdded;
	public static int numTreatsAdded;
	public static int numTotalAdded;


	public static float scaleFactor;
	private float originalScreenHeight = 600.0f;


	public static float treeFlowerVisualScale = 0.3f;
	public static float petalVisualScale = 0.175f;

	/// <summary>
	/// Instance field, false for each newly loaded instance, so each instance saves through
	/// FixedUpdate at most once.
	/// </summary>
	private bool alreadySaved;

    /// <summary>
    /// Suffix on screenshot file names that separates shots taken in the same minute.
    /// </summary>
    private int count;
    private static Dictionary<string, int> bs;
	private static Dictionary<string, int> bt;

	void Awake() {
		leavesRequired = leavesRequiredToWin;
		showTreeFlowersTier1 = useTreeFlowersTier1;
		showTreeFlowersTier2 = useTreeFlowersTier2;
		treeFlowersColorGlobal = treeFlowersColor;


		leafCount = 0.0f;


		// Zero-length arrays, so loops over them see no entries before the first placement.
		connectionsArrayLength = 0;
		connectionsX = new float[connectionsArrayLength];
		connectionsY = new float[connectionsArrayLength];
		connectionsAngle = new float[connectionsArrayLength];
		
		connectionsTreatsArrayLength = 0;
		connectionsTreatsX = new float[connectionsTreatsArrayLength];
		connectionsTreatsY = new float[connectionsTreatsArrayLength];
		
		indicatorAlpha = 0.0f;
		
		branchZaxis = 0.0f;
		placementOffset = 0.0f;
		placementTreatOffset = 0.0f;
		
		hideWand = false;
		showFailButtons = false;
		popPlant = false;
		aPlantDied = false;
		
		checkShadows = false;
		branchSelected = false;
		
		treeFinished = false;
		zoomInDoor = false;
		viewingTree = false;
		viewTreeAgain = false;
		deadPlantRetryFade = false;
		playSoundReturn = false;
		playSoundAttach = false;
		playSoundSelect = false;

		// for setting the width of UI items that have text
		scaleFactor = Screen.height/originalScreenHeight;
		
		butterflyPerchesArrayLength = 0;
		butterflyPerchesX = new float[butterflyPerchesArrayLength];
		butterflyPerchesY = new float[butterflyPerchesArrayLength];

		//tutorials
		if (showTutorial01) {
			// Each if/else copies the inspector bool into its static unchanged.
			showTut01 = true;
		} else  {
			showTut01 = false;
		}

		if (showTutorial02) {
			showTut02 = true;
		} else {
			showTut02 = false;
		}

		if (showTutorial03) {
			showTut03 = true;
		} else {
			showTut03 = false;
		}

		if (showTutorial04) {
			showTut04 = true;
		} else {
			showTut04 = false;
		}

		if (showTutorialBird) {
			showTutBird = true;
		} else  {
			showTutBird = false;
		}

		if (isLastLevel) {
			isLastLevelGlobal = true;
		} else {
			isLastLevelGlobal = false;
		}



		// Tutorial progress always starts unfinished for the level.
		tut02step03finished = false;
		tut02step02finished = false;
		tut02step01finished = false;
		
		tut01step01finished = false;
		tutorialBranchSelected = false;
		tutorialBranchPlaced = false;
		
		tut03step03finished = false;
		tut03step02finished = false;
		tut03step01finished = false;

		numBranchesAdded = 0;
		numTreatsAdded = 0;
		numTotalAdded = 0;
	}
	
	void Update () {
		// The capture runs as a coroutine because it has to wait until the frame has finished
		// rendering.
		if (Input.GetKeyDown("f9")) {
			StartCoroutine(ScreenshotEncode());
		}
	}
	
	void FixedUpdate () {
		// A pending shadow check takes the whole fixed step, and the win check waits for a step
		// with no check pending.
		if (checkShadows) {
			ManagerEvents.CheckShadows(mostRecentAttachX);
			checkShadows = false;
		}

		else {
			// While aPlantDied is true the tree cannot finish.
			if (!aPlantDied) {
				// With leavesRequired 10, branches worth 4.5 and 6.0 give 10.5, which finishes the
				// tree. Zeroing leafCount stops the event from firing every step; more leaves can
				// reach the threshold again, but alreadySaved limits SaveProgress to one call.
				if (leafCount >= leavesRequired) {
					treeFinished = true;
					leafCount = 0;
					ManagerEvents.TreeFinished();





					if (!alreadySaved) {
						SaveProgress();
					}

					
					
					
				}
			}
			
		}
	}

	/// <summary>
	/// Records a placed branch and queues follow-up work for FixedUpdate and the sound manager.
	/// Each call grows the three connection arrays by one with Array.Resize, which copies them, and
	/// writes the new point at the last index.
	/// </summary>
	public static void BranchPlaced(float NewX, float NewY, float NewAngle, int NumLeaves, float LimbLengthMultiplier, float AttachX) {
		mostRecentAttachX = AttachX;
		// 3 leaves on a limb with multiplier 1.5 add 4.5 toward leavesRequired.
		leafCount += (NumLeaves * LimbLengthMultiplier);
		playSoundAttach = true;
		
		connectionsArrayLength++;
		System.Array.Resize(ref connectionsX, connectionsArrayLength);
		System.Array.Resize(ref connectionsY, connectionsArrayLength);
		System.Array.Resize(ref connectionsAngle, connectionsArrayLength);
		
		connectionsX[connectionsArrayLength-1] = NewX;
		connectionsY[connectionsArrayLength-1] = NewY;
		connectionsAngle[connectionsArrayLength-1] = NewAngle;
		
		branchZaxis -= decrementZaxis; //subtract 0.5 from the z axis so that every new branch is in front of all older branches.
		placementOffset += decrementPlacementOffset; //increments placement offset to be used for the indicator pins that show the spots that pins can be added to

		checkShadows = true;

		// Placing any branch completes the first step of tutorial 1 when that tutorial is shown.
		if (ManagerValues.showTut01 && !ManagerValues.tut01step01finished) {
			ManagerValues.tut01step01finished = true;
		}
		numBranchesAdded++;
		numTotalAdded++;
	}

	/// <summary>
	/// Records a treat placed at a position. When CheckShadows is true, the shadow check runs at
	/// once at AttachX and is also queued for the next fixed step at the same x; otherwise no
	/// shadow check is run or queued.
	/// </summary>
	public static void TreatPlaced(float NewX, float NewY, float AttachX, bool CheckShadows = false) {
		playSoundAttach = true;

		branchZaxis -= decrementZaxis; // must subtract 0.5 from branchZaxis if it's a treat, to ensure bug not found with spreading animation on treat not being present right away.
		placementTreatOffset += decrementPlacementTreatOffset; // this is for treats only.
		
		if (CheckShadows) {
			ManagerEvents.CheckShadows(AttachX);
			checkShadows = true;

			mostRecentAttachX = AttachX;
		}
		
		// Treat arrays grow by one per call and are kept in step by their shared length.
		connectionsTreatsArrayLength++;
		System.Array.Resize(ref connectionsTreatsX, connectionsTreatsArrayLength);
		System.Array.Resize(ref connectionsTreatsY, connectionsTreatsArrayLength);
		
		connectionsTreatsX[connectionsTreatsArrayLength-1] = NewX;
		connectionsTreatsY[connectionsTreatsArrayLength-1] = NewY;
		
		numTreatsAdded++;
		numTotalAdded++;
	}
	
	/// <summary>
	/// Overload that only counts the treat and shifts z, with no position, offset or shadow check
	/// recorded.
	/// </summary>
	public static void TreatPlaced() {
		playSoundAttach = true;
		branchZaxis -= decrementZaxis; // must subtract 0.5 from branchZaxis if it's a treat, to ensure bug not found with spreading animation on treat not being present right away.
		numTreatsAdded++;
		numTotalAdded++;
	}


	/// <summary>
	/// Appends a perch marked available. Array.Resize creates perchAvailable if it is null and
	/// otherwise shortens or grows it to the shared length, so all three arrays end with this perch
	/// at the last index.
	/// </summary>
	public static void ButterflyPerchAdded(float NewX, float NewY) {
		butterflyPerchesArrayLength++;
		System.Array.Resize(ref butterflyPerchesX, butterflyPerchesArrayLength);
		System.Array.Resize(ref butterflyPerchesY, butterflyPerchesArrayLength);
		System.Array.Resize(ref perchAvailable, butterflyPerchesArrayLength);
		
		butterflyPerchesX[butterflyPerchesArrayLength-1] = NewX;
		butterflyPerchesY[butterflyPerchesArrayLength-1] = NewY;
		perchAvailable[butterflyPerchesArrayLength-1] = true;
	}
	
	/// <summary>
	/// Sets aPlantDied, which blocks the win check in FixedUpdate and the win sparkles in the sound
	/// manager, and stores the given point in zoomX and zoomY.
	/// </summary>
	public static void DeadPlant(float ZoomX, float ZoomY) {
		aPlantDied = true;
		zoomX = ZoomX;
		zoomY = ZoomY;
	}
	
	
	
	
	
	/// <summary>
	/// Keeps the highest completed level in PlayerPrefs under highestLevelCompleted as a scene
	/// name. The switches map both names to numbers, GameLevel01 to 1 up to GameLevel34 to 34, and
	/// currentLevel is written only when its number is at least the stored one.
	/// </summary>
	private void SaveProgress() {
		if (PlayerPrefs.HasKey("highestLevelCompleted")) { 
			string temp = PlayerPrefs.GetString("highestLevelCompleted");

			int highestLevelCompletedInt = 0;
			int currentLevelInt = 0;

			switch (temp) {
			case "GameLevel01":
				highestLevelCompletedInt = 1;

				break;


			case "GameLevel02":
				highestLevelCompletedInt = 2;

				break;


			case "GameLevel03":
				highestLevelCompletedInt = 3;

				break;


			case "GameLevel04":
				highestLevelCompletedInt = 4;

				break;


			case "GameLevel05":
				highestLevelCompletedInt = 5;

				break;


			case "GameLevel06":
				highestLevelCompletedInt = 6;

				break;


			case "GameLevel07":
				highestLevelCompletedInt = 7;

				break;


			case "GameLevel08":
				highestLevelCompletedInt = 8;

				break;


			case "GameLevel09":
				highestLevelCompletedInt = 9;

				break;


			case "GameLevel10":
				highestLevelCompletedInt = 10;

				break;


			case "GameLevel11":
				highestLevelCompletedInt = 11;

				break;


			case "GameLevel12":
				highestLevelCompletedInt = 12;

				break;


			case "GameLevel13":
				highestLevelCompletedInt = 13;

				break;


			case "GameLevel14":
				highestLevelCompletedInt = 14;

				break;


			case "GameLevel15":
				highestLevelCompletedInt = 15;

				break;


			case "GameLevel16":
				highestLevelCompletedInt = 16;

				break;


			case "GameLevel17":
				highestLevelCompletedInt = 17;

				break;


			case "GameLevel18":
				highestLevelCompletedInt = 18;

				break;


			case "GameLevel19":
				highestLevelCompletedInt = 19;

				break;


			case "GameLevel20":
				highestLevelCompletedInt = 20;

				break;


			case "GameLevel21":
				highestLevelCompletedInt = 21;

				break;


			case "GameLevel22":
				highestLevelCompletedInt = 22;

				break;


			case "GameLevel23":
				highestLevelCompletedInt = 23;

				break;


			case "GameLevel24":
				highestLevelCompletedInt = 24;

				break;


			case "GameLevel25":
				highestLevelCompletedInt = 25;

				break;


			case "GameLevel26":
				highestLevelCompletedInt = 26;

				break;


			case "GameLevel27":
				highestLevelCompletedInt = 27;

				break;


			case "GameLevel28":
				highestLevelCompletedInt = 28;

				break;


			case "GameLevel29":
				highestLevelCompletedInt = 29;

				break;


			case "GameLevel30":
				highestLevelCompletedInt = 30;

				break;


			case "GameLevel31":
				highestLevelCompletedInt = 31;

				break;


			case "GameLevel32":
				highestLevelCompletedInt = 32;

				break;


			case "GameLevel33":
				highestLevelCompletedInt = 33;

				break;


			case "GameLevel34":
				highestLevelCompletedInt = 34;

				break;


			// An unknown stored name leaves the number at 0, so the current level is then written
			// over it.
			default:
				Debug.Log("Error with highest level number assignment!");
				break;
			}

			switch (currentLevel) {
			case "GameLevel01":
				currentLevelInt = 1;

				break;


			case "GameLevel02":
				currentLevelInt = 2;

				break;


			case "GameLevel03":
				currentLevelInt = 3;

				break;


			case "GameLevel04":
				currentLevelInt = 4;

				break;


			case "GameLevel05":
				currentLevelInt = 5;

				break;


			case "GameLevel06":
				currentLevelInt = 6;

				break;


			case "GameLevel07":
				currentLevelInt = 7;

				break;


			case "GameLevel08":
				currentLevelInt = 8;

				break;


			case "GameLevel09":
				currentLevelInt = 9;

				break;


			case "GameLevel10":
				currentLevelInt = 10;

				break;


			case "GameLevel11":
				currentLevelInt = 11;

				break;


			case "GameLevel12":
				currentLevelInt = 12;

				break;


			case "GameLevel13":
				currentLevelInt = 13;

				break;


			case "GameLevel14":
				currentLevelInt = 14;

				break;


			case "GameLevel15":
				currentLevelInt = 15;

				break;


			case "GameLevel16":
				currentLevelInt = 16;

				break;


			case "GameLevel17":
				currentLevelInt = 17;

				break;


			case "GameLevel18":
				currentLevelInt = 18;

				break;


			case "GameLevel19":
				currentLevelInt = 19;

				break;


			case "GameLevel20":
				currentLevelInt = 20;

				break;


			case "GameLevel21":
				currentLevelInt = 21;

				break;


			case "GameLevel22":
				currentLevelInt = 22;

				break;


			case "GameLevel23":
				currentLevelInt = 23;

				break;


			case "GameLevel24":
				currentLevelInt = 24;

				break;


			case "GameLevel25":
				currentLevelInt = 25;

				break;


			case "GameLevel26":
				currentLevelInt = 26;

				break;


			case "GameLevel27":
				currentLevelInt = 27;

				break;


			case "GameLevel28":
				currentLevelInt = 28;

				break;


			case "GameLevel29":
				currentLevelInt = 29;

				break;


			case "GameLevel30":
				currentLevelInt = 30;

				break;


			case "GameLevel31":
				currentLevelInt = 31;

				break;


			case "GameLevel32":
				currentLevelInt = 32;

				break;


			case "GameLevel33":
				currentLevelInt = 33;

				break;


			case "GameLevel34":
				currentLevelInt = 34;

				break;


			// An unknown currentLevel stays 0 and is written only when the stored number is also
			// 0.
			default:
				break;
			}

			// Stored GameLevel05 with current GameLevel03 keeps GameLevel05, while current
			// GameLevel07 replaces it; equal numbers rewrite the same name.
			if (currentLevelInt >= highestLevelCompletedInt) {

			PlayerPrefs.SetString("highestLevelCompleted", currentLevel);
			}

			}

		else {
			// With no saved key, the first finished level is stored whatever its number.
			PlayerPrefs.SetString("highestLevelCompleted", currentLevel);
			
		}
		// Set on every path, so later fixed steps do not save again.
		alreadySaved = true;
	}


	
	
	/// <summary>
	/// Captures the rendered screen to a PNG file in the folder above Application.dataPath.
	/// </summary>
	private IEnumerator ScreenshotEncode() {

		// wait for graphics to render
		yield return new WaitForEndOfFrame();

		// create a texture to pass to encoding
		var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		// put buffer into texture
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();



		// Yielding once moves the PNG encoding to the next frame.
		yield return 0;

		// encode texture into PNG
		var bytes = texture.EncodeToPNG();



		// Names use month.day.year and a 12-hour hh.mm, and count separates shots taken in the
		// same minute.
		var date = System.DateTime.Now.ToString("MM.dd.yyyy");
		var time = System.DateTime.Now.ToString("hh.mm");

		// save the file beside the data folder
		System.IO.File.WriteAllBytes(Application.dataPath + "/../LTBL_Screenshot_" + date + "-" + time + "_" + count + ".png", bytes);
		count++;

		// Releases the texture created above once its bytes are written.
		Object.DestroyObject(texture);                      
   
	}

}
