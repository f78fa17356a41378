/*
 * Builds and refills a four-slot queue with limb, branch, stick and treat prefabs, choosing each
 * piece by weighted random rules. Awake scales the layout to the screen height, and Start runs
 * Initialize, which resets the static counters and fills slots 1 to 4 through StartingPieces.
 * After that, every onSlideDown event adds one piece at slot 4 through AddPiece. BranchGenerator
 * hands off to a ChooseMaxLimbs method picked by maxNumLimbs, which either places a limb or falls
 * back to ChooseBranchOrStick. The create methods share the fields random, choice, ratio and flip,
 * and the static per-side counters steer whether the next piece is mirrored.
 */
using UnityEngine;

public class ManagerBranches : MonoBehaviour
{
    /// <summary>
    /// Upper bound on limbs placed. Initialize lowers it to the number of limb prefabs, and its
    /// value selects which ChooseMaxLimbs rule set BranchGenerator uses.
    /// </summary>
    public int maxNumLimbs = 6;
    /// <summary>
    /// Scales the branch-versus-stick thresholds in ChooseBranchOrStick, and larger values favour
    /// branches. For example, 2 raises the plain branch chance from 0.33 to 0.66 and lowers the
    /// stick-per-branch ceiling from 4 to 2.
    /// </summary>
    public float BranchToStickRatioMultiplier = 1.0f;
    /// <summary>
    /// Pool of limb prefabs. Each placed entry is shifted out and the array shrinks, so an entry is
    /// placed at most once.
    /// </summary>
    public GameObject[] limbs;
    /// <summary>
    /// Branch and stick prefabs, chosen by index with usage tracked in numBranches and numSticks.
    /// Unlike limbs, they are never removed.
    /// </summary>
    public GameObject[] branches;
    public GameObject[] sticks;
    /// <summary>
    /// Cap on treats. Initialize lowers it to the treat count, and AddPiece compares it with
    /// ManagerValues.numTreatsAdded before queuing a treat.
    /// </summary>
    public int maxNumTreats = 5;
    /// <summary>
    /// Pool of treat prefabs, shortened by one each time TreatGenerator places one.
    /// </summary>
    public GameObject[] treats;
    /// <summary>
    /// When set, ChooseBranchOrStick makes only sticks.
    /// </summary>
    public bool noBranches;
    /// <summary>
    /// Fixed pieces for the tutorial layouts. Indexes 0 to 3 seed the queue, and under showTut01
    /// AddPiece feeds the later entries in order.
    /// </summary>
    public GameObject[] tutBranches;
    /// <summary>
    /// Outside the tutorial level, puts treat index 0 in slot 3 of the starting queue instead of a
    /// generated piece.
    /// </summary>
    public bool newTreatInQueue;

    /// <summary>
    /// Z depth shared by all four queue slots.
    /// </summary>
    static public float createZ = -270.0f;
    /// <summary>
    /// Reference height the unscaled layout values assume; Awake divides Screen.height by it.
    /// </summary>
    static private float originalScreenHeight = 600f;
    /// <summary>
    /// Unscaled spacing between slots. iconY is the first slot's y and iconXinset is the distance
    /// left of screen centre.
    /// </summary>
    static public float createGap = 110.0f;
    static public float iconY = 40.0f;
    static public float iconXinset = 100.0f;

    /// <summary>
    /// Scratch random value shared by the choosing methods and redrawn before each comparison.
    /// </summary>
    private float random;
    /// <summary>
    /// Chance that the next branch, stick or treat is mirrored. ChooseBranchOrStick resets it to
    /// 0.5, and createBranch and createStick shift it by probabilityStep for each unit of side
    /// imbalance.
    /// </summary>
    private float ratio;
    /// <summary>
    /// Amount ratio moves per unit of left-right imbalance, so an imbalance of 2 moves it by 0.3.
    /// </summary>
    private float probabilityStep = 0.15f;
    /// <summary>
    /// Usage gap at which createBranch or createStick drops a random pick in favour of the least
    /// used prefab.
    /// </summary>
    private int maxBranchDelta = 3;
    private int maxStickDelta = 3;

    private bool useLimb;
    private bool useBranch;
    /// <summary>
    /// Index of the prefab being placed, shared by the generators.
    /// </summary>
    private int choice;
    private int lLength;   // number of limb types, e.g. limb01, limb02, limb03 = 3
    private int bLength;   // same but for branches
    private int sLength;   // same but for sticks
    /// <summary>
    /// Horizontal position of every slot: half the screen width minus the scaled inset.
    /// </summary>
    private float createX;
    /// <summary>
    /// Where the next piece is instantiated. Callers set it to a slot before calling a generator,
    /// except AddPiece, which relies on quePosition4 being the value StartingPieces always leaves
    /// last.
    /// </summary>
    private Vector3 currentPosition;
    /// <summary>
    /// Slot centres, with slot 1 at the smallest y. They are public and static, so other classes
    /// can read them.
    /// </summary>
    static public Vector3 quePosition1;
    static public Vector3 quePosition2;
    static public Vector3 quePosition3;
    static public Vector3 quePosition4;

    /// <summary>
    /// Whether the piece being placed is mirrored with FlipManually. Mirrored pieces are tallied on
    /// the left counters and unmirrored ones on the right.
    /// </summary>
    static public bool flip;
    /// <summary>
    /// Layout values after Awake's height scaling.
    /// </summary>
    static public float createGapScaled;
    static public float iconYScaled;
    static public float iconXinsetScaled;

    /// <summary>
    /// Totals and per-side tallies of placed pieces. They are static and zeroed each time
    /// Initialize runs.
    /// </summary>
    static private int limbCount;
    static private int branchCount;
    static private int stickCount;

    static private int limbRightCount;
    static private int branchRightCount;
    static private int stickRightCount;

    static private int limbLeftCount;
    static private int branchLeftCount;
    static private int stickLeftCount;

    /// <summary>
    /// Index of the last branch and stick placed, or -1 before any. The create loops reroll a pick
    /// that matches it.
    /// </summary>
    static private int branchPrev;
    static private int stickPrev;

    /// <summary>
    /// Per-prefab usage counts, parallel to the branches and sticks arrays.
    /// </summary>
    static private int[] numBranches;
    static private int[] numSticks;

    /// <summary>
    /// Next tutBranches index AddPiece places in the first tutorial. It starts at 4 because
    /// StartingPieces places indexes 0 to 3.
    /// </summary>
    private int tut01memberCounter = 4;
    private bool isTutorialLevel;
    /// <summary>
    /// Leaf total that AddPiece compares with treatDrop; Initialize resets it to 0.
    /// </summary>
    static public float queLeafCount;
    static private int treatLength;
    /// <summary>
    /// Leaf interval between treats, followed by the leaf total at which the next treat may drop.
    /// </summary>
    static private float treatStep;
    static private float treatDrop;
    static private float treatVariation;



    /// <summary>
    /// Pairing this with OnDisable means a disabled manager adds no pieces on slide-down, and the
    /// static event drops its handler when the object goes away.
    /// </summary>
    void OnEnable()
    {
        ManagerEvents.onSlideDown += OnSlideDown;
    }

    void OnDisable()
    {
        ManagerEvents.onSlideDown -= OnSlideDown;
    }

    /// <summary>
    /// Runs before Start, so the scaled values are ready when Initialize builds the slot positions.
    /// </summary>
    void Awake()
    {
        // Example: a 1200 pixel screen gives 2.0, so the gap becomes 220, icon y 80 and inset 200.
        float height_scale = Screen.height / originalScreenHeight;

        createGapScaled = createGap * height_scale;
        iconYScaled = iconY * height_scale;
        iconXinsetScaled = iconXinset * height_scale;
    }

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        // Example: on an 800 pixel wide screen at scale 1 this is 400 - 100 = 300.
        createX = Screen.width * 0.5f - iconXinsetScaled;

        lLength = limbs.Length;

        // Capping at the pool size keeps maxNumLimbs no larger than the number of limbs that can
        // be taken from the pool.
        if (maxNumLimbs > lLength)
        {
            maxNumLimbs = lLength;
        }

        bLength = branches.Length;
        sLength = sticks.Length;

        // These counters are static, so they must be zeroed here or a reloaded scene would start
        // from the previous run's tallies.
        limbLeftCount = 0;
        limbRightCount = 0;
        limbCount = 0;
        branchLeftCount = 0;
        branchRightCount = 0;
        branchCount = 0;
        stickLeftCount = 0;
        stickRightCount = 0;
        stickCount = 0;

        // -1 matches no index, so the first branch and first stick are never rerolled.
        branchPrev = -1;
        stickPrev = -1;

        // Fresh zeroed counts, one per prefab.
        numBranches = new int[bLength];
        numSticks = new int[sLength];

        // Slot k sits k-1 gaps above the first, so a 600 pixel screen gives y values of 40, 150,
        // 260 and 370.
        quePosition1 = new Vector3(createX, iconYScaled + (createGapScaled * 0.0f), createZ);
        quePosition2 = new Vector3(createX, iconYScaled + (createGapScaled * 1.0f), createZ);
        quePosition3 = new Vector3(createX, iconYScaled + (createGapScaled * 2.0f), createZ);
        quePosition4 = new Vector3(createX, iconYScaled + (createGapScaled * 3.0f), createZ);

        // In the first level, slots 2 and 3 of the starting queue get a forced branch and a forced
        // stick.
        if (ManagerValues.currentLevel == "GameLevel01")
            isTutorialLevel = true;
        else
            isTutorialLevel = false;

        queLeafCount = 0.0f;
        treatLength = treats.Length;
        if (maxNumTreats > treatLength)
            maxNumTreats = treatLength;
        // Example: 70 leaves required and 5 treats give a step of 70 / 7 = 10, so the first treat
        // may drop at 10 leaves and the next at 20.
        treatStep = ManagerValues.leavesRequired / (maxNumTreats + 2);
        treatDrop = treatStep;

        // Setup start
        StartingPieces();
    }

    /// <summary>
    /// Fills slots 1 to 4 once at start. Each tutorial flag has a fixed layout; otherwise slot 1
    /// gets a random limb and the other slots are generated.
    /// </summary>
    void StartingPieces()
    {
        // First tutorial: four fixed pieces with the top one mirrored. No counters change, so
        // later generation starts from zero tallies, while flip stays true.
        if (ManagerValues.showTut01)
        {
            GameObject o = Instantiate(tutBranches[0], quePosition1, transform.rotation) as GameObject;
            o.SendMessage("SetQuePosition", 1);

            GameObject b = Instantiate(tutBranches[1], quePosition2, transform.rotation) as GameObject;
            b.SendMessage("SetQuePosition", 2);

            GameObject s = Instantiate(tutBranches[2], quePosition3, transform.rotation) as GameObject;
            s.SendMessage("SetQuePosition", 3);

            GameObject f = Instantiate(tutBranches[3], quePosition4, transform.rotation) as GameObject;
            f.SendMessage("SetQuePosition", 4);
            f.SendMessage("FlipManually");
            flip = true;
            currentPosition = quePosition4;
        }
        else if (ManagerValues.showTut02)
        {
            // One fixed unmirrored limb counted on the right, then three generated pieces.
            GameObject l = Instantiate(tutBranches[0], quePosition1, transform.rotation) as GameObject;
            l.SendMessage("SetQuePosition", 1);
            limbCount++;
            limbRightCount++;

            currentPosition = quePosition2;
            BranchGenerator(2);

            currentPosition = quePosition3;
            BranchGenerator(3);

            currentPosition = quePosition4;
            BranchGenerator(4);
        }
        else if (ManagerValues.showTut03)
        {
            // Limb, branch and stick are all mirrored and counted on the left, so later side
            // balancing leans toward unmirrored pieces.
            GameObject l = Instantiate(tutBranches[0], quePosition1, transform.rotation) as GameObject;
            l.SendMessage("SetQuePosition", 1);
            limbCount++;
            limbLeftCount++;
            l.SendMessage("FlipManually");

            GameObject b = Instantiate(tutBranches[1], quePosition2, transform.rotation) as GameObject;
            b.SendMessage("SetQuePosition", 2);
            branchCount++;
            branchLeftCount++;
            b.SendMessage("FlipManually");

            GameObject s = Instantiate(tutBranches[2], quePosition3, transform.rotation) as GameObject;
            s.SendMessage("SetQuePosition", 3);
            stickCount++;
            stickLeftCount++;
            s.SendMessage("FlipManually");

            currentPosition = quePosition4;
            BranchGenerator(4);
        }
        else if (ManagerValues.showTut04)
        {
            // Two unmirrored limbs and a mirrored third are all counted as limbs. The third is
            // tutBranches[3] or tutBranches[2] with even odds.
            GameObject l = Instantiate(tutBranches[0], quePosition1, transform.rotation) as GameObject;
            l.SendMessage("SetQuePosition", 1);
            limbCount++;
            limbRightCount++;

            GameObject l2 = Instantiate(tutBranches[1], quePosition2, transform.rotation) as GameObject;
            l2.SendMessage("SetQuePosition", 2);
            limbCount++;
            limbRightCount++;

            // A local that hides the random field; a negative value picks index 3.
            float random = Random.Range(-1.0f, 1.0f);
            int choice = (random < 0.0f) ? 3 : 2;

            GameObject l3 = Instantiate(tutBranches[choice], quePosition3, transform.rotation) as GameObject;
            l3.SendMessage("SetQuePosition", 3);
            l3.SendMessage("FlipManually");
            limbCount++;
            limbLeftCount++;

            currentPosition = quePosition4;
            BranchGenerator(4);
        }
        else
        {
            // First put first LIMB
            if (maxNumLimbs > 0)
            {
                // Even odds that the first limb is mirrored.
                random = Random.value;
                flip = (random < 0.5f) ? true : false;

                random = Random.value;
                // Scales the value to an index, and Mathf.Min catches Random.value returning
                // exactly 1, which would index one past the end. With 3 limbs, 0.7 gives 2.
                choice = Mathf.Min((int)(random * lLength), lLength - 1);

                GameObject o = Instantiate(limbs[choice], quePosition1, transform.rotation) as GameObject;
                o.SendMessage("SetQuePosition", 1);
                if (flip)
                    o.SendMessage("FlipManually");

                // Remove from list of potential limbs
                for (int i = choice + 1; i < lLength; i++) { limbs[i - 1] = limbs[i]; }

                // After the shift over the used entry, the duplicated tail is cleared and the
                // array shortened. lLength must follow so later index math uses the new size.
                limbs[lLength - 1] = null;
                System.Array.Resize(ref limbs, lLength - 1);
                lLength = lLength - 1;

                // Record player type
                limbCount++;
                // Mirrored counts as left, matching createLimb.
                if (flip)
                    limbLeftCount++;
                else
                    limbRightCount++;
            }
            else
            {
                // With no limbs allowed, slot 1 gets a branch or stick instead.
                currentPosition = quePosition1;
                BranchGenerator(1);
            }

            // Put next two BRANCHES(first branch, if non-standard mode)
            currentPosition = quePosition2;
            // The tutorial level forces a branch here and a stick in slot 3, bypassing the limb
            // rules.
            if (isTutorialLevel)
                createBranch(2);
            else
                BranchGenerator(2);

            // Slot 3 gets a stick in the tutorial level, treat index 0 when newTreatInQueue is
            // set, or else a generated piece. The treat also advances treatDrop.
            currentPosition = quePosition3;
            if (isTutorialLevel)
                createStick(3);
            else if (newTreatInQueue)
                TreatGenerator(3, 0);
            else
                BranchGenerator(3);

            // Slot 4 is always generated, and currentPosition stays at quePosition4 for AddPiece.
            currentPosition = quePosition4;
            BranchGenerator(4);
        }
    }

    /// <summary>
    /// Adds one piece at slot 4 after each slide-down, reusing currentPosition as StartingPieces
    /// left it.
    /// </summary>
    void AddPiece()
    {
        // Under the first tutorial, the remaining tutBranches come in order and mirrored.
        // Otherwise a treat replaces the generated piece only when leaves have reached treatDrop,
        // fewer than maxNumTreats have been added and the treat pool is not empty.
        if (ManagerValues.showTut01 && tut01memberCounter < tutBranches.Length)
        {
            GameObject b = Instantiate(tutBranches[tut01memberCounter], quePosition4, transform.rotation) as GameObject;
            b.SendMessage("SetQuePosition", 4);
            b.SendMessage("FlipManually");
            tut01memberCounter++;
        }
        else
        {
            // Put new item in queue
            if (queLeafCount >= treatDrop && maxNumTreats > ManagerValues.numTreatsAdded && treatLength > 0)
                TreatGenerator(4, -1);
            else
                BranchGenerator(4);
        }
    }

    /// <summary>
    /// Places a treat at currentPosition, using index Choice when one is given and a random index
    /// otherwise. It mirrors the treat with probability ratio, as left by the last branch or stick
    /// choice, and then removes it from the pool.
    /// </summary>
    void TreatGenerator(int PositionNumber, int Choice = -1)
    {
        // Advanced first, even for a fixed Choice, so a starting treat also pushes back the first
        // dropped one; with a step of 10 the next drop moves to 20.
        treatDrop += treatStep;

        if (Choice >= 0)
            choice = Choice;
        else if (treatLength == 1)
            choice = 0;
        else
        {
            random = Random.value;
            // The integer overload excludes its upper bound, so the index stays within the pool.
            choice = Random.Range(0, treatLength);
        }

        GameObject t = Instantiate(treats[choice], currentPosition, transform.rotation) as GameObject;
        t.SendMessage("SetQuePosition", PositionNumber);
		
		random = Random.value;
		if(random < ratio)
            flip = true;
        else
            flip = false;
		if(flip)
            t.SendMessage("FlipManually");

        // Same shift-and-shrink as for limbs, and treatLength is reread from the resized array.
        if (treatLength >= 1)
        {
            // Remove from list of potential treats
            for (int i = choice + 1; i < treatLength; i++) { treats[i - 1] = treats[i]; }

            treats[treatLength - 1] = null;
            System.Array.Resize(ref treats, treatLength - 1);
            treatLength = treats.Length;
        }
    }

    /// <summary>
    /// The rule set depends on maxNumLimbs: 5 or more, 4, 3, 2, 1, or none, where only branches and
    /// sticks are made.
    /// </summary>
    void BranchGenerator(int PositionNumber)
    {
        if (maxNumLimbs >= 5)
            ChooseMaxLimbs5Up(PositionNumber);
        else if (maxNumLimbs == 4)
            ChooseMaxLimbs4(PositionNumber);
        else if (maxNumLimbs == 3)
            ChooseMaxLimbs3(PositionNumber);
        else if (maxNumLimbs == 2)
            ChooseMaxLimbs2(PositionNumber);
        else if (maxNumLimbs == 1)
            ChooseMaxLimbs1(PositionNumber);
        else
            ChooseBranchOrStick(PositionNumber);
    }

    /// <summary>
    /// Limb chance falls as limbs accumulate: 40% with one limb, 35% with two, and 30% with three,
    /// the last only after more than five branches and more than five sticks. Beyond that it is 20%
    /// while under maxNumLimbs and under one limb per five other pieces, and with no limbs yet only
    /// that last rule applies.
    /// </summary>
    void ChooseMaxLimbs5Up(int PositionNumber)
    {
        random = Random.value;

        if (limbCount == 1)
        {
            if (random < 0.4f)
            {
                random = Random.value;

                // Three times in four the limb goes to the less used side, so it is mirrored when
                // the right side leads.
                if (limbRightCount > limbLeftCount)
                {
                    flip = (random < 0.75f) ? true : false;
                }
                else
                {
                    flip = (random < 0.75f) ? false : true;
                }
                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }
        else if (limbCount == 2)
        {
            if (random < 0.35f)
            {
                random = Random.value;

                // Two limbs on one side force the other side, and one on each side makes it a coin
                // toss.
                if (limbRightCount == 2)
                    flip = true;
                else if (limbLeftCount == 2)
                    flip = false;
                else
                    flip = (random < 0.5f) ? true : false;

                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }
        else if (limbCount == 3)
        {
            // Uses the same side weighting as one limb, with 0.75 and 0.25 giving the same 3-in-4
            // lean.
            if (random < 0.30f && branchCount > 5 && stickCount > 5)
            {
                random = Random.value;

                if (limbRightCount > limbLeftCount)
                {
                    flip = (random < 0.75f) ? true : false;
                }
                else
                {
                    flip = (random < 0.25f) ? true : false;
                }
                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }
        else if (limbCount < maxNumLimbs && random < 0.2f && limbCount < (branchCount + stickCount) / 5)
        {
            // Example: four limbs and 25 branches and sticks give 25 / 5 = 5, so a fifth limb is
            // possible, but integer division turns 24 into 4 and blocks it. The side is forced to
            // whichever has fewer limbs.
            random = Random.value;
            ratio = 0.5f;

            if (limbRightCount > limbLeftCount)
            {
                flip = true;
            }
            else
            {
                flip = false;
            }
            createLimb(PositionNumber);
        }
        else
        {
            ChooseBranchOrStick(PositionNumber);
        }
    }

    /// <summary>
    /// Same odds as ChooseMaxLimbs5Up for one to three limbs, but the first limb is placed without
    /// a roll and no limb follows the fourth.
    /// </summary>
    void ChooseMaxLimbs4(int PositionNumber)
    {
        random = Random.value;

        if (limbCount == 0)
        {
            createLimb(PositionNumber);
        }
        else if (limbCount == 1)
        {
            if (random < 0.40f)
            {
                random = Random.value;

                if (limbRightCount > limbLeftCount)
                {
                    flip = (random < 0.75f) ? true : false;
                }
                else
                {
                    flip = (random < 0.75f) ? false : true;
                }
                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }
        else if (limbCount == 2)
        {
            if (random < 0.35f)
            {
                random = Random.value;

                if (limbRightCount == 2)
                    flip = true;
                else if (limbLeftCount == 2)
                    flip = false;
                else
                    flip = (random < 0.5f) ? true : false;

                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }
        else if (limbCount == 3)
        {
            if (random < 0.3f && branchCount > 5 && stickCount > 5)
            {
                random = Random.value;

                if (limbRightCount > limbLeftCount)
                {
                    flip = (random < 0.75f) ? true : false;
                }
                else
                {
                    flip = (random < 0.25f) ? true : false;
                }
                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }
        else
        {
            ChooseBranchOrStick(PositionNumber);
        }
    }

    /// <summary>
    /// The first limb is always placed, then the chance is 30% with one limb and 15% with two; no
    /// third-limb rule follows.
    /// </summary>
    void ChooseMaxLimbs3(int PositionNumber)
    {
        random = Random.value;

        if (limbCount == 0)
        {
            createLimb(PositionNumber);
        }

        else if (limbCount == 1)
        {
            if (random < 0.3f)
            {
                random = Random.value;

                if (limbRightCount > limbLeftCount)
                {
                    flip = (random < 0.75f) ? true : false;
                }
                else
                {
                    flip = (random < 0.75f) ? false : true;
                }
                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }

        else if (limbCount == 2)
        {
            if (random < 0.15f)
            {
                random = Random.value;

                if (limbRightCount == 2)
                    flip = true;
                else if (limbLeftCount == 2)
                    flip = false;
                else
                    flip = (random < 0.5f) ? true : false;

                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }

        else
            ChooseBranchOrStick(PositionNumber);
    }

    /// <summary>
    /// The first limb is always placed, and a second comes at 30% on the side with fewer limbs;
    /// after that only branches and sticks are made.
    /// </summary>
    void ChooseMaxLimbs2(int PositionNumber)
    {
        random = Random.value;

        if (limbCount == 0)
        {
            createLimb(PositionNumber);
        }

        else if (limbCount == 1)
        {
            if (random < 0.3f)
            {
                random = Random.value;

                if (limbRightCount > limbLeftCount)
                {
                    flip = true;
                }
                else
                {
                    flip = false;
                }
                createLimb(PositionNumber);
            }
            else
                ChooseBranchOrStick(PositionNumber);
        }

        else
            ChooseBranchOrStick(PositionNumber);
    }

    /// <summary>
    /// Places limbs[0] once, using whatever flip currently holds, and afterwards only branches and
    /// sticks.
    /// </summary>
    void ChooseMaxLimbs1(int PositionNumber)
    {
        if (limbCount < 1)
        {
            random = Random.value;
            choice = 0;   // limb01

            GameObject o = Instantiate(limbs[choice], currentPosition, transform.rotation) as GameObject;
            o.SendMessage("SetQuePosition", PositionNumber);
            if (flip)
                o.SendMessage("FlipManually");

            // Remove from list of potential limbs
            for (int i = choice + 1; i < lLength; i++) { limbs[i - 1] = limbs[i]; }

            limbs[lLength - 1] = null;
            System.Array.Resize(ref limbs, lLength - 1);
            lLength = lLength - 1;

            // Record player type
            limbCount++;
            if (flip)
                limbLeftCount++;
            else
                limbRightCount++;
        }
        else
            ChooseBranchOrStick(PositionNumber);
    }

    /// <summary>
    /// Resets ratio to 0.5 for the create methods, then keeps sticks per branch between 0.66 times
    /// and 4 divided by the multiplier. Between those bounds it picks a branch with chance 0.33
    /// times the multiplier.
    /// </summary>
    void ChooseBranchOrStick(int PositionNumber)
    {
        random = Random.value;

        ratio = 0.5f;

        if (noBranches)
        {
            createStick(PositionNumber);
        }
        else
        {
            // While either count is zero, the ratio cannot be taken. More than two branches then
            // force a stick, and more than three sticks force a branch.
            if (branchCount == 0 || stickCount == 0)
            {
                if (branchCount > 2)
                    createStick(PositionNumber);
                else if (stickCount > 3)
                    createBranch(PositionNumber);
                else
                {
                    if (random < 0.33f * BranchToStickRatioMultiplier)
                        createBranch(PositionNumber);
                    else
                        createStick(PositionNumber);
                }
            }
            else
            {
                // Example with multiplier 1: 9 sticks and 2 branches give 4.5, above 4, so a
                // branch is made; 1 stick and 2 branches give 0.5, below 0.66, so a stick is made.
                if ((float)stickCount / branchCount > 4.0f / BranchToStickRatioMultiplier)
                {
                    createBranch(PositionNumber);
                }
                else if ((float)stickCount / branchCount < 0.66f * BranchToStickRatioMultiplier)
                {
                    createStick(PositionNumber);
                }
                else
                {
                    if (random < 0.33f * BranchToStickRatioMultiplier)
                        createBranch(PositionNumber);
                    else
                        createStick(PositionNumber);
                }
            }
        }
    }

    /// <summary>
    /// Picks a random limb from the remaining pool and places it with the flip the caller already
    /// set. It then removes the limb from the pool and counts it on that side.
    /// </summary>
    void createLimb(int PositionNumber)
    {
        random = Random.value;
        choice = Mathf.Min((int)(random * lLength), lLength - 1);

        GameObject o = Instantiate(limbs[choice], currentPosition, transform.rotation) as GameObject;
        o.SendMessage("SetQuePosition", PositionNumber);
        if (flip)
            o.SendMessage("FlipManually");

        // Remove from list of potential limbs
        for (int i = choice + 1; i < lLength; i++) { limbs[i - 1] = limbs[i]; }

        limbs[lLength - 1] = null;
        System.Array.Resize(ref limbs, lLength - 1);
        lLength = lLength - 1;

        // Record player type
        limbCount++;
        if (flip)
            limbLeftCount++;
        else
            limbRightCount++;
    }

    /// <summary>
    /// Weights the mirroring toward the side with fewer branches, then chooses a prefab that is
    /// neither far more used than another nor the one placed last.
    /// </summary>
    void createBranch(int PositionNumber)
    {
        random = Random.value;

        if (branchRightCount > branchLeftCount)
        {
            // Example: from 0.5, three right and one left give 0.5 + 2 × 0.15 = 0.8, so the branch
            // is mirrored 80% of the time, which feeds the lagging left side.
            ratio += (branchRightCount - branchLeftCount) * probabilityStep;
        }
        else if (branchLeftCount > branchRightCount)
        {
            ratio -= (branchLeftCount - branchRightCount) * probabilityStep;
        }

        flip = (random < ratio) ? true : false;

		GameObject o;

        // make sure branch is not one that's used more than all the others
        int whileCount = 0;
        // Up to ten tries to avoid repeating branchPrev. With a single branch prefab every try
        // gives 0, and the tenth is accepted.
        do
        {
			random = Random.value;
			choice = Mathf.Min((int)(random * bLength), bLength - 1);
			
			// This part selects the least used branch
			bool checkThis=false;
			// Over-use test: does the pick exceed any prefab's count by maxBranchDelta or more?
			for (int i = 0; i < bLength; i++)
			{
				if ((numBranches[choice] - numBranches[i]) >= maxBranchDelta)
				{
					checkThis=true;
					break;
				}
			}

			if (checkThis == true)
			{
				// Finds the least used index, and each later tying entry wins a coin flip.
				// Example: counts {5,2,4} with a pick of 0 give 5 - 2 = 3, so the pick becomes 1.
				int indexMin=0;
				for (int i = 1; i < bLength; i++)
				{
                    if (numBranches[i] <= numBranches[indexMin])
                    {
                        if (numBranches[i] == numBranches[indexMin])
                        {
                            float random2 = Random.value;
                            if (random2 < 0.5)
                            {
                                indexMin = i;
                            }
                        }
                        else
                        {
                            indexMin = i;
                        }
                    }
				}
				choice = indexMin;	
			}
            whileCount++;
        }
        while (choice == branchPrev && whileCount < 10);
        // End while
        branchPrev = choice;

        // Usage is counted only for the final choice, after the reroll loop.
        numBranches[choice]++;
		
        o = Instantiate(branches[choice], currentPosition, transform.rotation) as GameObject;
        o.SendMessage("SetQuePosition", PositionNumber);
        if (flip)
            o.SendMessage("FlipManually");
		
        // Record player type
        branchCount++;

        if (flip)
            branchLeftCount++;
        else
            branchRightCount++;
    }

    // Go through each possible stick and find the least used one (possible unused)
    // Make special case: if the same as the last stick that spawned, redo the while() loop
    void createStick(int PositionNumber)
    {
        // Mirrors createBranch with the stick counters and numSticks. Here whileCount rises at the
        // top of the loop, which still allows ten tries.
        random = Random.value;

        if (stickRightCount > stickLeftCount)
        {
            ratio += (stickRightCount - stickLeftCount) * probabilityStep;
        }
        else if (stickLeftCount > stickRightCount)
        {
            ratio -= (stickLeftCount - stickRightCount) * probabilityStep;
        }

        flip = (random < ratio) ? true : false;

        GameObject o;

        // make sure stick is not one that's used more than all the others
        int whileCount = 0;
        do
        {
            whileCount++;
            random = Random.value;
            choice = Mathf.Min((int)(random * sLength), sLength - 1);

            bool checkThis = false;
            for (int i = 0; i < sLength; i++)
            {
                // Example: counts {1,4,1} with a pick of 1 give 4 - 1 = 3, so the least used of
                // indexes 0 and 2 is taken.
                if ((numSticks[choice] - numSticks[i]) >= maxStickDelta)
                {
                    checkThis = true;
                    break;
                }
            }

            if (checkThis == true)
            {
                int indexMin = 0;
                for (int i = 1; i < sLength; i++)
                {
                    if (numSticks[i] <= numSticks[indexMin])
                    {
                        if (numSticks[i] == numSticks[indexMin])
                        {
                            float random2 = Random.value;
                            if (random2 < 0.5)
                            {
                                indexMin = i;
                            }
                        }
                        else
                        {
                            indexMin = i;
                        }
                    }
                }
                choice = indexMin;
            }
        }
        while (choice == stickPrev && whileCount < 10);
        // End while

        stickPrev = choice;

        // Counted after the loop, so rerolled picks leave no trace.
        numSticks[choice]++;

        o = Instantiate(sticks[choice], currentPosition, transform.rotation) as GameObject;
        o.SendMessage("SetQuePosition", PositionNumber);
        if (flip)
            o.SendMessage("FlipManually");

        // Record player type
        stickCount++;

        if (flip)
            stickLeftCount++;
        else
            stickRightCount++;
    }

    /// <summary>
    /// Each slide-down adds a piece unless a plant has died.
    /// </summary>
    void OnSlideDown()
    {
        if (!ManagerValues.aPlantDied)
            AddPiece();
    }
}
