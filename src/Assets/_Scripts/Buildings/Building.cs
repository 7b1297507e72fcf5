/*
 * Tracks a placeable building through its states. SetState swaps the construction and finished
 * models, toggles the colliders and the nav mesh obstacle, tints the renderers and fires
 * callbacks. Build subtracts work time while in construction and switches to FINISHED once the
 * remaining time reaches zero. Tutorial events for tower-layer buildings go out only once across
 * all buildings, through static flags that RESETGAME clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class Building : MonoBehaviour {

    // Building Variables
    public List<ResourceItem> cost = new List<ResourceItem>();


    // Finished Building
    public delegate void BuildingComplete(); // Create an event if the building is finished.
    /// <summary>
    /// Invoked by SetState on entering FINISHED, and only if a handler is attached.
    /// </summary>
    public BuildingComplete buildingCompleteCallstack;

    // When building is placed in the world
    public BuildingComplete buildingPlacedCallstack;

    // General
    public GameObject constructionModel;
    public GameObject buildingModel;
    public BoxCollider constructionSiteCollider;
    public BoxCollider finishedBuildingCollider;

    public NavMeshObstacle navmeshObstacle;

    /// <summary>
    /// Remaining construction time. Build subtracts from it, and the building counts as complete at
    /// zero or below.
    /// </summary>
    public float m_constructionTime;
    public BuildingState m_state;
    public Renderer[] buildingRenderers;

    void Start ()
    {
        // Renderers must be gathered before SetState, because the ERROR and INACTIVE cases tint
        // every one of them.
        buildingRenderers = GetComponentsInChildren<Renderer>();

        // Disable the construction model initially
        constructionModel.SetActive(false);
        SetState(BuildingState.INACTIVE);
        
        if (constructionSiteCollider)
            constructionSiteCollider.enabled = false;
        if (finishedBuildingCollider)
            finishedBuildingCollider.enabled = false;

    }
	void Update ()
    {
	}

    /// <summary>
    /// Decrease remaining construction time 
    /// </summary>
    /// <returns>True when contstruction is complete.</returns>
    public bool Build(float time)
    {
		// Work applied in any other state is ignored and returns false.
		if (m_state != BuildingState.IN_CONSTRUCTION)
			return false;

		// Example: with 3 remaining, two calls of Build(1.5) bring it to 0, which counts as
		// complete and returns true.
		m_constructionTime -= time;
		if (IsComplete ()) 
		{
			SetState (BuildingState.FINISHED);
			return true;
		}
		return false;
    }
	
	public bool IsComplete()
	{
		return m_constructionTime <= 0;
	}
    /// <summary> Change the state of the building
    /// </summary>
    public void SetState(BuildingState state)
    {
        m_state = state;
        switch (m_state)
        {
            case BuildingState.INVISIBLE:
            {
            }
            break;
        case BuildingState.ERROR:
            {
                for (int i = 0; i < buildingRenderers.Length; i++)
                {
                    // Reading Renderer.material gives each renderer its own material instance, so
                    // the tint affects only this building.
                    buildingRenderers[i].material.SetColor("_Colormultiply", Color.red);
                }
            }
            break;
            case BuildingState.INACTIVE:
            {
                for (int i = 0; i < buildingRenderers.Length; i++)
                {
                    buildingRenderers[i].material.SetColor("_Colormultiply",Color.white);
                }
                if (navmeshObstacle)
                    navmeshObstacle.enabled = false;
            }
            break;
            case BuildingState.FINISHED:
            {
				// The shift binds before the AND, so this tests whether the model's layer bit is
				// in the tower mask. The flag is static, so only the first finished tower sends
				// the event.
				if(!sentTutorialFinishedEvent && ((1 << buildingModel.layer & SelectionController.Mask_tower) != 0))
				{
					sentTutorialFinishedEvent = true;
					FindObjectOfType<TutorialManager>().TowerCompleteEvent(buildingModel.transform);
				}

				StaticAudioPlayer.PlaySound(MiscSounds.CONSTRUCTION_FINISHED, transform.position, 1, 1);

                buildingModel.SetActive(true);
                constructionModel.SetActive(false);
                if (constructionSiteCollider)
                    constructionSiteCollider.enabled = false;
                if (finishedBuildingCollider)
                    finishedBuildingCollider.enabled = true;

                if (buildingCompleteCallstack != null)
                    buildingCompleteCallstack(); // Invoke the finished building invokations.
            }
            break;
            case BuildingState.IN_CONSTRUCTION:
            {
				// Same layer test. The construction event likewise fires only for the first tower
				// placed.
				if(!sentTutorialConstructEvent && ((1 << buildingModel.layer & SelectionController.Mask_tower) != 0))
				{
					sentTutorialConstructEvent = true;
					FindObjectOfType<TutorialManager>().TowerPlacedEvent(constructionModel.transform);
				}
				
                if (navmeshObstacle)
                    navmeshObstacle.enabled = true;

                buildingModel.SetActive(false);
                constructionModel.SetActive(true);
                if (constructionSiteCollider)
                    constructionSiteCollider.enabled = true;

                if (buildingPlacedCallstack != null)
                    buildingPlacedCallstack();
            }
            break;
            default:
            {
            }
            break;
        }
    }

	public void SetBuildMode(bool state)
	{
		// Only a finished building changes its construction-site collider here. In other states
		// the call does nothing.
		if (m_state == BuildingState.FINISHED)
		if (constructionSiteCollider)
			constructionSiteCollider.enabled = state;
	}

    public void RESETGAME()
    {
        sentTutorialConstructEvent = false;
        sentTutorialFinishedEvent = false;
    }
	
	/// <summary>
	/// Static, so shared by every Building. RESETGAME clears both flags.
	/// </summary>
	static bool sentTutorialConstructEvent = false;
	static bool sentTutorialFinishedEvent = false;
}
