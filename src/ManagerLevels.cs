/*
 * Stores this scene's level name in ManagerValues.currentLevel when it starts.
 */
using UnityEngine;

public class ManagerLevels : MonoBehaviour 
{
	public string thisLevel;

    void Start()
    {
        ManagerValues.currentLevel = thisLevel;
    }
}
