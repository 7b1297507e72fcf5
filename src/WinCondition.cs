/*
 * Finds the GUI_BuildingManager at start and logs an error if there is none; Update does nothing.
 */
using UnityEngine;

public class WinCondition : MonoBehaviour
{
    GUI_BuildingManager buildManager;
    void Start()
    {
        buildManager = FindObjectOfType<GUI_BuildingManager>();
        if(buildManager == null)
        {
            Debug.LogError("Has no build manager");
        }
    }

    void Update()
    {
        
    }
}
