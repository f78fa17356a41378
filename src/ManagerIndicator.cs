using UnityEngine;

public class ManagerIndicator : MonoBehaviour
{
    public GameObject connection_Positioner;
    public GameObject connection_Visual;

    static public GameObject positioner;
    static public GameObject visual;



    void Start()
    {
        // Store the references statically so each level can use them
        positioner = connection_Positioner;
        visual = connection_Visual;
    }
}
