/*
 * Publishes the inspector colour as a static value in Awake for other classes, logging its red
 * part.
 */
using UnityEngine;

public class ManagerColors : MonoBehaviour
{
    static public Color branchColorTarget;
    public Color branchColor;

    void Awake()
    {
        // Set branch target color
        branchColorTarget = branchColor;
        Debug.Log("branchColorTarget red = " + branchColorTarget.r);
    }
}
