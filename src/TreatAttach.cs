/*
 * Runs one draggable piece that waits in a queue, is dragged by touch onto a tree, web, hive or
 * flower, and then either attaches or springs back to its home spot. EasyTouch events move the
 * piece while it is the current piece. Each FixedUpdate, CheckAttach raycasts along +z from the
 * parent connector and sets canAttach by treatType, and the shared indicator and shadow alphas
 * follow that flag. On drag end, Attach places the piece, reports it through ManagerValues and
 * ManagerEvents, and triggers a slide-down that every queued piece follows through OnSlideDown.
 * DoneSliding counts quePosition down, and the piece that reaches 1 becomes current.
 */
using UnityEngine;
using System.Collections;

public class TreatAttach : MonoBehaviour
{
    public GameObject visual;
    public GameObject outline;
    public GameObject parentConnector;
    public GameObject shadows;
    /// <summary>
    /// Pushed to ManagerValues.plantZaxis when the piece attaches, then deactivated one second
    /// later by TurnOffLightColliders.
    /// </summary>
    public GameObject[] lightColliders;
    /// <summary>
    /// Exact strings "TreeHugger", "TreeSitter", "Nest", "BeeHive" and "Butterfly" choose the
    /// raycast layer and the attach rules in CheckAttach; any other value only logs a message when
    /// the ray hits.
    /// </summary>
    public string treatType;
    /// <summary>
    /// Gesture handlers and the attach checks in FixedUpdate act only while this is true.
    /// SetCurrent and SetQuePosition(1) set it; tap release, ReturnHome and Attach clear it.
    /// </summary>
    public bool isCurrentPiece;
    /// <summary>
    /// Compared with the hit collider's perpendicular angle for TreeHugger; FlipManually negates it
    /// so the test matches the mirrored art.
    /// </summary>
    public int connectAngle;
    /// <summary>
    /// A connector only accepts this piece when its colliderSize is at least this value.
    /// </summary>
    public float connectSize;
    /// <summary>
    /// Uniform x/y scale while the piece rests in the queue; the drag scale is always 1.
    /// </summary>
    public float iconScaleFactor;

    /// <summary>
    /// Alpha targets for the queue slots; que4Alpha is never assigned in this class, so slot 4 is
    /// painted at its default of 0.
    /// </summary>
    private float que1Alpha = 0.5f;
    private float que2Alpha = 0.125f;
    private float que3Alpha = 0.05f;
    private float que4Alpha;
    private float alphaStep;
    protected float alphaLevel;
    /// <summary>
    /// Slot in the queue: 1 is the current piece, and DoneSliding lowers it by one after each
    /// slide.
    /// </summary>
    private int quePosition;
    private float slideTime = 1.0f;
    private float offscreenSlideTime = 1.0f;
    /// <summary>
    /// Added to ManagerBranches.createZ when the piece slides from slot 2 into slot 1.
    /// </summary>
    private float queOffset = -20.0f;
    /// <summary>
    /// Allowed deviation in degrees; Start turns it into perpendicularThreshold = 90 - 20 = 70.
    /// </summary>
    private int connectThreshold = 20;
    protected int perpendicularThreshold;
    /// <summary>
    /// Minimum distance between this connector and any stored treat connection. Awake scales it, so
    /// a 1200 px tall screen gives 25 * 2 = 50.
    /// </summary>
    private float range = 25f;
    /// <summary>
    /// Reference screen height; scaleFactor is the real height divided by this value.
    /// </summary>
    protected float originalScreenHeight = 600f;
    protected float scaleFactor;

    private ConnectionColliders connectionCollider;

    /// <summary>
    /// Grace period in seconds. A drag that ends this soon after the last valid attach point can
    /// still snap to that point.
    /// </summary>
    private float connectionWait = 0.2f;
    /// <summary>
    /// Offset from the touch point to the piece centre, taken at touch or drag start, so the piece
    /// does not jump under the finger.
    /// </summary>
    private Vector2 deltaPosition;
    private Vector3 iconPosition;
    private Vector3 dragScale;
    private Vector3 iconScale;
    private float rate = 150f;
    private float deltaRange = 20f;
    protected bool flipped;
    protected bool canAttach;
    protected bool done;
    protected bool mouseIsOver;
    private bool scaledUp;
    private bool hidden;
    private bool currentlyTouched;
    private bool currentlyDragged;
    private bool currentlySelected;
    protected Vector2 positionPrev;
    /// <summary>
    /// Seconds since CheckAttach last found a valid point. Update adds to it each frame, and
    /// CheckAttach resets it to 0.
    /// </summary>
    protected float connectionTimer;
    /// <summary>
    /// Largest distance, scaled in Awake, from positionPrev at which a late release still snaps
    /// back and attaches.
    /// </summary>
    private float connectionRange = 24f;
    private float shadowsAlpha;
    /// <summary>
    /// Alpha the shadows rise toward while the piece is held.
    /// </summary>
    private float shadowAlignmentAlpha = 0.93f;
    private bool shadowsVisible;
    /// <summary>
    /// Set by Attach; FixedUpdate then keeps calling UpdateShadows until the alpha settles near
    /// 0.5.
    /// </summary>
    protected bool finishAdjustingShadows;
    /// <summary>
    /// One-shot flag from Attach. The next FixedUpdate reports the placement with shadows and
    /// clears it.
    /// </summary>
    private bool haveBranchesCheckShadows;
    /// <summary>
    /// Where the finger let go; ReturnUpdate animates from here back to iconPosition.
    /// </summary>
    private Vector2 releasePosition;
    private float returnTime = 0.5f;
    /// <summary>
    /// Stretches the dragged y so that touches far from yNominal move the piece further; see
    /// On_Drag.
    /// </summary>
    private float yPositionMultiplier;
    private float yNominal;
    private float heightComponent;
    /// <summary>
    /// Perpendicular angle of the tree collider last accepted for a TreeHugger; RotateBird turns
    /// the piece by it.
    /// </summary>
    private float huggerAngle;
    /// <summary>
    /// Axis for RotateAround in RotateBird; Attach declares a local of the same name that hides
    /// this field.
    /// </summary>
    private Vector3 zAxis = new Vector3(0, 0, 1);

    //touch events
    void OnEnable()
    {
        // Subscribed on enable and removed in OnDisable, so a disabled piece gets no gestures and
        // does not follow slides.
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        ManagerEvents.onSlideDown += OnSlideDown;
    }

    //unsubscribe
    void OnDisable()
    {
        // onSlideDown is removed here and not in UnsubscribeEvent, so OnDestroy removes only the
        // touch handlers. Removing a handler that is no longer subscribed has no effect.
        UnsubscribeEvent();
        ManagerEvents.onSlideDown -= OnSlideDown;
    }

    public virtual void OnDestroy()
    {
        UnsubscribeEvent();
    }

    //unsubscribe
    void UnsubscribeEvent()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
    }

    void Awake()
    {
        // originalScreenHeight is a float, so this divides as floats: a 900 px screen gives 1.5,
        // which makes range 37.5 and connectionRange 36.
        scaleFactor = Screen.height / originalScreenHeight;
        range *= scaleFactor;
        connectionRange *= scaleFactor;

    }

    public virtual void Start()
    {
        //init
        done = false;
        scaledUp = false;
        hidden = false;
        currentlyTouched = false;
        // With connectThreshold at 20 this is 70: a TreeHugger attaches when its angle differs
        // from the tree's perpendicular by less than 70 degrees.
        perpendicularThreshold = 90 - connectThreshold;
        // Home spot for the piece. ReturnHome and ReturnUpdate animate back to it, and its z is
        // the depth used to turn touches into world points.
        iconPosition = new Vector3(transform.position.x, ManagerBranches.iconYScaled, ManagerBranches.createZ);
        dragScale = new Vector3(1.0f, 1.0f, 1.0f);
        iconScale = new Vector3(iconScaleFactor, iconScaleFactor, 1.0f);
        // The piece starts at icon size; touch or drag scales it up to dragScale, and ReturnUpdate
        // or the tap-release tween shrinks it back.
        transform.localScale = iconScale;
        parentConnector.SetActive(false);
        //shadows
        if (shadows)
        {
            // Shadows start fully transparent; UpdateShadows fades them in while the piece is
            // held.
            Color color = shadows.renderer.material.GetColor("_TintColor");
            color.a = 0.0f;
            shadows.renderer.material.SetColor("_TintColor", color);
        }
        //connections
        connectionTimer = connectionWait;
        rate *= ManagerValues.scaleFactor;
        deltaRange *= ManagerValues.scaleFactor;
        //balloon y calc
        yNominal = 40 * scaleFactor;
        heightComponent = Screen.height * 2.4f * scaleFactor;
    }

    public virtual void FlipManually()
    {
        // Mirrors the piece on x: visuals, outline and shadows are scaled by -1, and Reflect about
        // the x normal negates the connector's local x.
        Vector3 newScale = new Vector3(-1f, 1f, 1f);
        visual.transform.localScale = Vector3.Scale(visual.transform.localScale, newScale);
        outline.transform.localScale = Vector3.Scale(outline.transform.localScale, newScale);
        parentConnector.transform.localPosition = Vector3.Reflect(parentConnector.transform.localPosition, Vector3.right);
        if (shadows)
        {
            shadows.transform.localScale = Vector3.Scale(shadows.transform.localScale, newScale);
        }
        connectAngle *= -1;
        flipped = true;
    }

    public virtual void Update()
    {
        // Counts time since the last valid attach point; On_DragEnd compares it with
        // connectionWait.
        connectionTimer += Time.deltaTime;
    }

    void FixedUpdate()
    {
        // Branches are tried in order, so a pending placement report comes first, then the live
        // drag checks, then the shadow fade after attaching, and only then the off-screen or hide
        // handling.
        if (haveBranchesCheckShadows)
        {
            // Runs on the FixedUpdate after Attach, once MoveLightColliders has moved the light
            // colliders. The piece leaves the slide group before it calls SlideDown, so its own
            // OnSlideDown does not run if that call raises onSlideDown.
            ManagerValues.TreatPlaced(parentConnector.transform.position.x, parentConnector.transform.position.y, transform.position.x, true);
            haveBranchesCheckShadows = false;
            ManagerEvents.onSlideDown -= OnSlideDown;
            ManagerEvents.SlideDown();
        }
        else if (isCurrentPiece && !ManagerValues.aPlantDied)
        {
            // CheckAttach sets canAttach first, so the indicator and shadows shown in this step
            // use the current result.
            CheckAttach();
            UpdateIndicator();
            if (shadows)
            {
                UpdateShadows();
            }
        }
        else if (finishAdjustingShadows)
        {
            UpdateShadows();
        }
        else if (!done)
        {
            //slide offscreen immediately
            if (ManagerValues.treeFinished)
            {
                done = true;
                // Slides to 256 units right of screen centre; DoneSlidingOffscreen then
                // deactivates the object.
                iTween.MoveTo(gameObject, iTween.Hash("x", Screen.width * 0.5f + 256f, "easeType", "easeInSine", "time", offscreenSlideTime, "loopType", "none", "onComplete", "DoneSlidingOffscreen", "onCompleteTarget", gameObject));
            }
            //fade out immediately when viewing tree again
            else if (ManagerValues.viewTreeAgain && !hidden)
            {
                // hidden makes this a one-time step; the inactive object then gets no further
                // FixedUpdate calls.
                hidden = true;
                gameObject.SetActive(false);
            }
        }
    }

    //On_TouchStart
    void On_TouchStart(Gesture gesture)
    {
        // Acts only for the current piece, outside pause, and when the touch picked this object;
        // other pieces get the same event and ignore it.
        if (isCurrentPiece && !ManagerValues.gamePaused && gesture.pickObject == gameObject)
        {
            scaledUp = true;
            iTween.ScaleTo(gameObject, iTween.Hash("x", dragScale.x, "y", dragScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
            currentlyTouched = true;
            currentlySelected = true;
            ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
            ManagerValues.playSoundSelect = true;
            parentConnector.SetActive(true);
            if (shadows)
            {
                shadowsVisible = true;
            }
            //get offset
            Vector3 deltaVector = gesture.GetTouchToWordlPoint(iconPosition.z, false);
            deltaPosition = new Vector3(deltaVector.x - transform.position.x, deltaVector.y - transform.position.y);
            ManagerEvents.ShiftParticles(deltaPosition);
        }
    }

    //On_TouchUp
    void On_TouchUp(Gesture gesture)
    {
        if (currentlyTouched && !ManagerValues.gamePaused)
        {
            // A release counts as a tap only when the piece still sits exactly at its home spot.
            // If a drag moved it, On_DragEnd handles the release instead.
            if (transform.position.x == iconPosition.x)
            {
                if (transform.position.y == iconPosition.y)
                {
                    currentlyTouched = false;
                    if (!currentlyDragged)
                    {
                        currentlySelected = false;
                    }
                    isCurrentPiece = false;
                    ManagerValues.branchSelected = false;
					ManagerValues.hideWand = false;
                    scaledUp = false;
                    // isCurrentPiece stays false while this shrink tween runs, so gestures are
                    // ignored until the SetCurrent callback fires at its end.
                    iTween.ScaleTo(gameObject, iTween.Hash("x", iconScale.x, "y", iconScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none", "onComplete", "SetCurrent", "onCompleteTarget", gameObject));
                    parentConnector.SetActive(false);
                    shadowsVisible = false;
                    ManagerEvents.ReturnParticles();
                }
            }
        }
    }

    //On_DragStart
    void On_DragStart(Gesture gesture)
    {
        if (isCurrentPiece && !ManagerValues.gamePaused && gesture.pickObject == gameObject)
        {
            if (!scaledUp)
            {
                scaledUp = true;
                iTween.ScaleTo(gameObject, iTween.Hash("x", dragScale.x, "y", dragScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
            }
            //get offset
            Vector3 deltaVector = gesture.GetTouchToWordlPoint(iconPosition.z, false);
            deltaPosition = new Vector3(deltaVector.x - transform.position.x, deltaVector.y - transform.position.y);
            ManagerEvents.ShiftParticles(deltaPosition);
            // The select sound plays here only if On_TouchStart has not already played it for this
            // press.
            if (!currentlyTouched)
            {
                ManagerValues.playSoundSelect = true;
            }
            // Clearing currentlyTouched makes the later On_TouchUp do nothing, so only On_DragEnd
            // settles the release.
            currentlyTouched = false;
            currentlyDragged = true;
            currentlySelected = true;
            ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
            parentConnector.SetActive(true);
            if (shadows)
            {
                shadowsVisible = true;
            }
        }
    }

    //On_Drag
    void On_Drag(Gesture gesture)
    {
        if (isCurrentPiece && !ManagerValues.gamePaused && gesture.pickObject == gameObject)
        {
            if (!scaledUp)
            {
                scaledUp = true;
                iTween.ScaleTo(gameObject, iTween.Hash("x", dragScale.x, "y", dragScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
            }
            //position
            Vector3 position = gesture.GetTouchToWordlPoint(iconPosition.z, false);
            // The multiplier grows with distance from yNominal on either side. With
            // heightComponent 1440 and yNominal 40, a touch at y = 760 gives 1 + 720/1440 = 1.5,
            // and the offset y is scaled by that.
            yPositionMultiplier = 1 + Mathf.Abs((position.y - yNominal) / heightComponent);
            transform.position = new Vector3(position.x - deltaPosition.x, (position.y - deltaPosition.y) * yPositionMultiplier, iconPosition.z);
            if (!currentlyDragged)
            {
                ManagerValues.playSoundSelect = true;
            }
            currentlyDragged = true;
            currentlySelected = true;
            ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
            parentConnector.SetActive(true);
            if (shadows)
            {
                shadowsVisible = true;
            }
        }
    }

    //DragEnd
    void On_DragEnd(Gesture gesture)
    {
        // The release has three outcomes: attach where it is, snap back to the last valid point
        // and attach, or animate home.
        if (isCurrentPiece && !ManagerValues.gamePaused && gesture.pickObject == gameObject)
        {
            ManagerValues.hideWand = false;
            currentlyDragged = false;
            currentlySelected = false;
            //exact connect point exists?
            if (canAttach)
            {
                ManagerValues.branchSelected = false;
                Attach();
            }
            else// if accurate connect point has existed within timer buffer...
            {
                // Example at scaleFactor 1: if a valid point was seen under 0.2 s ago and the
                // piece is 10 units from it, the piece snaps there and attaches. At 30 units,
                // beyond connectionRange 24, it returns home.
                if (connectionTimer < connectionWait)
                {
                    Vector2 positionCurrent = new Vector2(transform.position.x, transform.position.y);
                    float deltaDistance = Vector2.Distance(positionCurrent, positionPrev);
                    //if within a resonable connection range, then attach at the last found connection point
                    if (deltaDistance < connectionRange)
                    {
                        transform.position = new Vector3(positionPrev.x, positionPrev.y, transform.position.z);
                        ManagerValues.branchSelected = false;
                        Attach();
                    }
                    else//return home
                    {
                        ReturnHome();
                    }
                }
                else//return home
                {
                    ReturnHome();
                }
            }
        }
    }

    //accesible seperatly because bird is allowed to have "not a hit" raycasts
    public virtual void CheckAttach()
    {
        //always check, even if attached, so we're always get the most recent position
        if (transform.localScale.x >= 1)//not scaled down from attachment
        {
            //see if we're close to a good connection point
            RaycastHit hit;
            // The ray runs from the connector along +z for up to Screen.height units, against
            // layer 12 for Butterfly and layer 10 for all other types.
            Vector3 rayDireciton = new Vector3(0f, 0f, 1);
            int layerMask;
            if (treatType == "Butterfly")
            {
                layerMask = 1 << 12;
            }
            else
            {
                layerMask = 1 << 10;
            }
            if (Physics.Raycast(parentConnector.transform.position, rayDireciton, out hit, Screen.height, layerMask))
            {
                if (treatType == "TreeHugger")
                {
                    if (hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        float treePerpendicularAngle = connectionCollider.colliderPerpendicular;
                        float colliderSize = connectionCollider.colliderSize;
                        if (connectSize <= colliderSize)//see if the tree connector is big enough
                        {
                            // Wraps the difference to 0..180. For example, perpendicular 170 and
                            // connectAngle -150 give 320, which wraps to 40; 40 is under 70, so
                            // the piece can attach.
                            float differenceAngle = Mathf.Abs(treePerpendicularAngle - connectAngle);
                            if (differenceAngle > 180)
                            {
                                differenceAngle = 360 - differenceAngle;
                            }
                            //if connecting angles is close to 90 diff, then can attach
                            if (differenceAngle < perpendicularThreshold)
                            {
                                canAttach = true;
                                huggerAngle = connectionCollider.colliderPerpendicular;
                                // CheckExistingConnections can still set canAttach back to false
                                // if another treat is already connected too close.
                                CheckExistingConnections();
                            }
                            else
                            {
                                canAttach = false;
                            }
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    else
                    {
                        canAttach = false;
                    }
                    // A TreeOverlap collider can cover a usable tree collider. The second ray
                    // starts 0.1 past the first hit point and only a "Tree" hit is tested.
                    if (!canAttach && hit.collider.gameObject.CompareTag("TreeOverlap"))
                    {
                        //try again
                        Vector3 newPosition = new Vector3(parentConnector.transform.position.x, parentConnector.transform.position.y, hit.point.z + 0.1f);
                        if (Physics.Raycast(newPosition, rayDireciton, out hit, 500f, layerMask) && hit.collider.gameObject.CompareTag("Tree"))
                        {
                            connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                            float treePerpendicularAngle = connectionCollider.colliderPerpendicular;
                            float colliderSize = connectionCollider.colliderSize;
                            if (connectSize <= colliderSize)//see if the tree connector is big enough
                            {
                                float differenceAngle = Mathf.Abs(treePerpendicularAngle - connectAngle);
                                if (differenceAngle > 180)
                                {
                                    differenceAngle = 360 - differenceAngle;
                                }
                                //if connecting angles is close to 90 diff, then can attach
                                if (differenceAngle < perpendicularThreshold)
                                {
                                    canAttach = true;
                                    huggerAngle = connectionCollider.colliderPerpendicular;
                                    CheckExistingConnections();
                                }
                                else
                                {
                                    canAttach = false;
                                }
                            }
                            else
                            {
                                canAttach = false;
                            }
                        }
                    }
                }
                else if (treatType == "TreeSitter")
                {
                    if (hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        float treePerpendicularAngle = connectionCollider.colliderPerpendicular;
                        //if connecting angles is near 180 diff, then can attach
                        if (Mathf.Abs(treePerpendicularAngle) > 120f)
                        {
                            canAttach = true;
                            CheckExistingConnections();
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    //web connecting
                    else if (hit.collider.gameObject.CompareTag("ConnectColliderBody"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        int connectorAngle = connectionCollider.colliderAngle;
                        float colliderSize = connectionCollider.colliderSize;
                        int treatConnectorAngle = Mathf.Abs(connectorAngle);
                        // On a connector body the angle's magnitude must lie strictly between 22
                        // and 158, and the connector must be large enough.
                        if (connectSize <= colliderSize && treatConnectorAngle > 22 && treatConnectorAngle < 158)
                        {
                            canAttach = true;
                            CheckExistingConnections();
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    else if (hit.collider.gameObject.CompareTag("ConnectColliderEnd"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        int connectorAngle = connectionCollider.colliderAngle;
                        float colliderSize = connectionCollider.colliderSize;
                        // On a connector end only the lower bound applies: the angle's magnitude
                        // must be over 22.
                        if (connectSize <= colliderSize && Mathf.Abs(connectorAngle) > 22)
                        {
                            canAttach = true;
                            CheckExistingConnections();
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    else
                    {
                        canAttach = false;
                    }
                }
                else if (treatType == "Nest")
                {
                    if (hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        float treePerpendicularAngle = connectionCollider.colliderPerpendicular;
                        //if connecting angles is near 180 diff, then can attach
                        if (Mathf.Abs(treePerpendicularAngle) > 135f)
                        {
                            canAttach = true;
                            CheckExistingConnections();
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    else if (hit.collider.gameObject.CompareTag("ConnectColliderEnd"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        float colliderSize = connectionCollider.colliderSize;
                        if (connectSize <= colliderSize)
                        {
                            canAttach = true;
                            CheckExistingConnections();
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    else
                    {
                        canAttach = false;
                    }
                }
                else if (treatType == "BeeHive")
                {
                    if (hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        //non-specific angle attachment
                        canAttach = true;
                        CheckExistingConnections();
                    }
                    //hive connecting
                    else if (hit.collider.gameObject.CompareTag("ConnectColliderEnd"))
                    {
                        connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
                        int connectorAngle = connectionCollider.colliderAngle;
                        float colliderSize = connectionCollider.colliderSize;
                        // A hive can hang from a connector end whose angle's magnitude is under
                        // 150, if the end is large enough.
                        if (connectSize <= colliderSize && Mathf.Abs(connectorAngle) < 150)
                        {
                            canAttach = true;
                            CheckExistingConnections();
                        }
                        else
                        {
                            canAttach = false;
                        }
                    }
                    else
                    {
                        canAttach = false;
                    }
                }
                else if (treatType == "Butterfly")
                {
                    // Butterfly is the only type that skips the spacing check in
                    // CheckExistingConnections.
                    if (hit.collider.gameObject.CompareTag("Flower"))
                    {
                        canAttach = true;
                    }
                }
                else
                {
                    Debug.Log("no valid treatType specified!");
                }
            }
            else
            {
                canAttach = false;
            }
            if (canAttach)
            {
                //store attachment point to memory
                positionPrev = new Vector2(transform.position.x, transform.position.y);
                connectionTimer = 0.0f;
            }
        }
    }

    private void CheckExistingConnections()
    {
        // Overrides whatever the caller set. If the stored lists are empty the loop does nothing
        // and the piece can attach.
        canAttach = true;//assume true
        // The Y list is read with the same indices as the X list, so it must be at least as long.
        int count = ManagerValues.connectionsTreatsX.Length;
        for (int i = 0; i < count; i++)
        {
            Vector2 positionConnector = new Vector2(parentConnector.transform.position.x, parentConnector.transform.position.y);
            Vector2 positionExisting = new Vector2(ManagerValues.connectionsTreatsX[i], ManagerValues.connectionsTreatsY[i]);
            float distanceDelta = Mathf.Abs(Vector2.Distance(positionConnector, positionExisting));
            // Any stored connection closer than range blocks this spot; for example, with range 25
            // a stored point 20 units away refuses the attach.
            if (distanceDelta < range)
            {
                canAttach = false;
                break;
            }
        }
    }

    void UpdateIndicator()
    {
        //update position
        ManagerIndicator.positioner.transform.position = new Vector3(parentConnector.transform.position.x, parentConnector.transform.position.y, ManagerIndicator.positioner.transform.position.z);
        IndicatorAlpha();
    }

    protected void IndicatorAlpha(bool justAttached = false)
    {
        Color colorIndicator = ManagerIndicator.visual.renderer.material.GetColor("_TintColor");
        // justAttached hides the indicator at once, while ordinary calls fade it by 6 per second,
        // so a full fade takes about 1/6 s.
        if (justAttached)
        {
            ManagerValues.indicatorAlpha = 0f;
        }
        else if (canAttach)
        {
            if (ManagerValues.indicatorAlpha < 1.0f)
            {
                ManagerValues.indicatorAlpha += 6.0f * Time.deltaTime;
            }
        }
        else
        {
            if (ManagerValues.indicatorAlpha > 0.0f)
            {
                ManagerValues.indicatorAlpha -= 6.0f * Time.deltaTime;
            }
        }
        colorIndicator.a = ManagerValues.indicatorAlpha;
        ManagerIndicator.visual.renderer.material.SetColor("_TintColor", colorIndicator);
    }

    private void UpdateShadows()
    {

        Color colorShadows = shadows.renderer.material.GetColor("_TintColor");
        // While held, the shadows rise by 1 per second toward 0.93. After attaching they move
        // toward 0.5, and when not shown they fade out by 1 per second.
        if (shadowsVisible)
        {
            if (!finishAdjustingShadows)
            {
                if (shadowsAlpha < shadowAlignmentAlpha)
                {
                    shadowsAlpha += 1.0f * Time.deltaTime;
                }
            }
            else
            {
                // The band test runs before each step, so the alpha stops inside 0.49..0.51. From
                // 0.93, 50 steps of 0.0085 reach 0.505. Steps are per call, not per second, so
                // their speed follows the FixedUpdate rate.
                if (shadowsAlpha < 0.51f && shadowsAlpha > 0.49f)
                {
                    finishAdjustingShadows = false;
                }
                else if (shadowsAlpha < 0.5f)
                {
                    shadowsAlpha += 0.0085f;
                }
                else
                {
                    shadowsAlpha -= 0.0085f;
                }
            }
        }
        else if (shadowsAlpha > 0.0f)
        {
            shadowsAlpha -= 1.0f * Time.deltaTime;
        }
        colorShadows.a = shadowsAlpha;
        shadows.renderer.material.SetColor("_TintColor", colorShadows);
    }

    public virtual void Attach()
    {
        // done and isCurrentPiece turn off the drag and off-screen handling in FixedUpdate for
        // this piece.
        done = true;
        isCurrentPiece = false;
        canAttach = false;
        parentConnector.SetActive(false);
        outline.SetActive(false);
        IndicatorAlpha(true);
        ManagerEvents.ReturnParticles();
        // Moves the piece to the treat depth plus the placement offset, keeping its x and y.
        float zAxis = ManagerValues.treatsZaxis + ManagerValues.placementTreatOffset;
        transform.position = new Vector3(transform.position.x, transform.position.y, zAxis);

        if (treatType == "TreeHugger")
        {
            //snap rotation
            StartCoroutine("RotateBird");
        }
        // With shadows, the TreatPlaced report and the slide are left to the next FixedUpdate;
        // without them, both happen here with the last argument false.
        if (shadows)
        {
            MoveLightColliders();
            haveBranchesCheckShadows = true;
            finishAdjustingShadows = true;
        }
        else
        {
            ManagerValues.TreatPlaced(parentConnector.transform.position.x, parentConnector.transform.position.y, transform.position.x, false);
            ManagerEvents.onSlideDown -= OnSlideDown;
            ManagerEvents.SlideDown();
        }
        // Light colliders stay active for one more second after attaching.
        StartCoroutine("TurnOffLightColliders");
    }

    private IEnumerator RotateBird()
    {
        float step = 0;
        float rotateTime = 0.05f;
        float rate = 1f / rotateTime;
        float smoothStep = 0;
        float lastStep = 0;
        // Brings the angle into 0..360 before choosing the turn.
        while (huggerAngle > 360)
        {
            huggerAngle -= 360;
        }
        while (huggerAngle < 0)
        {
            huggerAngle += 360;
        }
        float rotateAmount;
        // Turns the perpendicular onto 90 or 270 by the shorter side. For example, 120 gives +30
        // and 200 gives -70.
        if (huggerAngle < 180)
        {
            rotateAmount = huggerAngle - 90f;
        }
        else
        {
            rotateAmount = huggerAngle - 270f;
        }
        // Larger turns take longer: a 90 degree turn takes 0.15 s.
        float maxTimeAddition = 0.1f * Mathf.Abs(rotateAmount) / 90f;
        rotateTime += maxTimeAddition;
        rate = 1f / rotateTime;
        while (step < 1.0f)
        {
            step += Time.deltaTime * rate;
            smoothStep = Mathf.SmoothStep(0f, 1f, step);
            // Each frame rotates about the connector by the smoothstep gain since the last frame,
            // so the turns add up to rotateAmount.
            transform.RotateAround(parentConnector.transform.position, zAxis, rotateAmount * (smoothStep - lastStep));
            lastStep = smoothStep;
            yield return 0;
        }
        // If step passed 1, any fraction not yet applied is added so the total turn comes to
        // rotateAmount.
        if (step > 1)
        {
            transform.RotateAround(parentConnector.transform.position, zAxis, rotateAmount * (1 - lastStep));
        }
    }

    protected void MoveLightColliders()
    {
        foreach (GameObject collider in lightColliders)
        {
            // Only z changes, to ManagerValues.plantZaxis; x and y stay.
            collider.transform.position = new Vector3(collider.transform.position.x, collider.transform.position.y, ManagerValues.plantZaxis);
        }
    }

    public virtual void SetGroupAlpha(float AlphaLevel)
    {
        // Called every frame by the OnSlideDown tween. The level is always stored, so the next
        // fade starts from it, but it is painted only while the tree is unfinished.
        alphaLevel = AlphaLevel;
        if (!ManagerValues.treeFinished)
        {
            Color color = visual.renderer.material.GetColor("_TintColor");
            color.a = AlphaLevel;
            visual.renderer.material.SetColor("_TintColor", color);
            color = outline.renderer.material.GetColor("_TintColor");
            color.a = AlphaLevel;
            outline.renderer.material.SetColor("_TintColor", color);
        }
    }

    void ReturnHome()
    {
        if (!ManagerValues.soundsMuted)
        {
            AudioController.Play("Slidewhistle");
        }
        parentConnector.SetActive(false);
        shadowsVisible = false;
        isCurrentPiece = false;
        releasePosition = new Vector2(transform.position.x, transform.position.y);
        ManagerEvents.ReturnParticles();
        float distanceTravel = Vector2.Distance(iconPosition, releasePosition);
        // Longer trips take longer. On an 800 px wide screen, a 400 unit trip gives 1 + 0.5 * 0.75
        // = 1.375, so 0.5 * 1.375 = 0.6875 s.
        float timeAdjustment = 1 + ((distanceTravel / (Screen.width)) * 0.75f);
        // The 0-to-1 value drives ReturnUpdate, and SetScaleable makes the piece current again
        // when the tween ends.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "easeType", "easeOutCubic", "time", returnTime * timeAdjustment, "onupdate", "ReturnUpdate", "oncomplete", "SetScaleable"));
    }

    void ReturnUpdate(float percentage)
    {
        // Interpolates from drag scale and releasePosition at 0 to icon scale and iconPosition at
        // 1; z keeps its current value.
        transform.localScale = new Vector3(iconScale.x + (dragScale.x - iconScale.x) * (1 - percentage), iconScale.y + (dragScale.y - iconScale.y) * (1 - percentage), transform.localScale.z);
        transform.position = new Vector3(iconPosition.x + (releasePosition.x - iconPosition.x) * (1 - percentage), iconPosition.y + (releasePosition.y - iconPosition.y) * (1 - percentage), transform.position.z);
    }

    //has the alpha group fade AFTER sliding...
    protected void OnSlideDown()
    {
        float alpha = alphaLevel;
        // The piece fades toward the alpha of the slot it is moving into: slot 4 takes slot 3's
        // alpha, slot 3 takes slot 2's, and any other slot takes slot 1's.
        if (quePosition == 4)
        {
            alpha = que3Alpha;
        }
        else if (quePosition == 3)
        {
            alpha = que2Alpha;
        }
        else
        {
            alpha = que1Alpha;
        }
        iTween.ValueTo(gameObject, iTween.Hash("from", alphaLevel, "to", alpha, "easeType", "linear", "time", slideTime, "onupdate", "SetGroupAlpha"));
        //set que position with "onComplete" call
        if (quePosition == 2)
        {
            iconPosition = new Vector3(iconPosition.x, iconPosition.y, ManagerBranches.createZ + queOffset);
            iTween.MoveTo(gameObject, iTween.Hash("position", iconPosition, "easeType", "easeInOutQuad", "time", slideTime, "loopType", "none", "onComplete", "DoneSliding", "onCompleteTarget", gameObject));
        }
        else
        {
            iTween.MoveBy(gameObject, iTween.Hash("y", -ManagerBranches.createGapScaled, "easeType", "easeInOutQuad", "time", slideTime, "loopType", "none", "onComplete", "DoneSliding", "onCompleteTarget", gameObject));
        }
    }

    //extra function to be run from iTween (must run void-type parameterless function)
    private void DoneSliding()
    {
        // Lowered only after the move finishes; the piece that reaches 1 becomes current.
        quePosition--;
        if (quePosition == 1)
        {
            isCurrentPiece = true;
        }
    }

    private void DoneSlidingOffscreen()
    {
        // The piece is switched off once it has slid off screen after the tree is finished.
        gameObject.SetActive(false);
    }

    //function for iTween
    private void SetCurrent()
    {
        isCurrentPiece = true;
    }

    private void SetScaleable()
    {
        // Runs at the end of the return tween: clears the shared selection and lets the next touch
        // scale the piece up again.
        ManagerValues.branchSelected = false;
        scaledUp = false;
        SetCurrent();
    }

    private IEnumerator TurnOffLightColliders()
    {
        // Waits one second after Attach before switching off every light collider.
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < lightColliders.Length; i++)
        {
            lightColliders[i].SetActive(false);
        }
    }

    //function for manager
    private void SetQuePosition(int QuePosition)
    {
        // Slot 1 makes the piece current and resets its home spot; slots 2 to 4 only set the
        // alpha; any other value prints a message.
        quePosition = QuePosition;
        if (QuePosition == 1)
        {
            SetCurrent();
            transform.position = iconPosition = new Vector3(transform.position.x, ManagerBranches.iconYScaled, ManagerBranches.createZ);
        }
        else if (QuePosition == 2)
        {
            SetGroupAlpha(que2Alpha);
        }
        else if (QuePosition == 3)
        {
            SetGroupAlpha(que3Alpha);
        }
        else if (QuePosition == 4)
        {
            SetGroupAlpha(que4Alpha);
        }
        else
        {
            print("invalid que position!");
        }
    }
}
