using UnityEngine;

/// <summary>
/// The branch piece on limbs, branches and sticks. It joins the tree at a Tree or TreeOverlap
/// collider square enough to its connector, or at the end or body connector of a placed piece,
/// wherever its connector is no thicker than the collider; once placed it adds its leaves.
/// </summary>
public class BranchAttach : TreatAttach
{
    public int numLeaves;
    public float limbLengthMultiplier;

    public override void Start()
    {
        base.Start();
        // Counted once dealt, so ManagerBranches can drop a treat once enough leaves are queued.
        ManagerBranches.queLeafCount += numLeaves * limbLengthMultiplier;
    }

    public override void Update()
    {
        base.Update();
        if (!done)
        {
            ManagerValues.tutorialBranchSelected = ManagerValues.branchSelected;
        }
    }

    public override void CheckAttach()
    {
        //not scaled down from attachment
        if (transform.localScale.x >= 1)
        {
            RaycastHit hit;
            canAttach = false;
            if (Physics.Raycast(parentConnector.transform.position, new Vector3(0f, 0f, 1), out hit, Screen.height, 1 << 10))
            {
                GameObject other = hit.collider.gameObject;
                ConnectionColliders connection = other.GetComponent<ConnectionColliders>();
                if (other.CompareTag("Tree") || other.CompareTag("TreeOverlap"))
                {
                    // Same rule as the TreeHugger: the angle gap, folded into 0..180, must be
                    // under perpendicularThreshold.
                    float differenceAngle = Mathf.Abs(connection.colliderPerpendicular - connectAngle);
                    if (differenceAngle > 180)
                    {
                        differenceAngle = 360 - differenceAngle;
                    }
                    canAttach = connectSize <= connection.colliderSize && differenceAngle < perpendicularThreshold;
                }
                else if (other.CompareTag("ConnectColliderEnd") || other.CompareTag("ConnectColliderBody"))
                {
                    canAttach = connectSize <= connection.colliderSize;
                }
            }
            if (canAttach)
            {
                //store attachment point to memory
                positionPrev = new Vector2(transform.position.x, transform.position.y);
                connectionTimer = 0.0f;
            }
        }
    }

    public override void Attach()
    {
        done = true;
        isCurrentPiece = false;
        canAttach = false;
        parentConnector.SetActive(false);
        outline.SetActive(false);
        IndicatorAlpha(true);
        ManagerEvents.ReturnParticles();
        // Each placed branch sits half a unit in front of the one before.
        transform.position = new Vector3(transform.position.x, transform.position.y, ManagerValues.branchZaxis);
        if (shadows)
        {
            MoveLightColliders();
            finishAdjustingShadows = true;
        }
        // Shadows are checked in ManagerValues' next FixedUpdate.
        ManagerValues.BranchPlaced(parentConnector.transform.position.x, parentConnector.transform.position.y, connectAngle, numLeaves, limbLengthMultiplier, transform.position.x);
        ManagerValues.tutorialBranchPlaced = true;
        ManagerEvents.onSlideDown -= OnSlideDown;
        ManagerEvents.SlideDown();
        StartCoroutine("TurnOffLightColliders");
    }
}
