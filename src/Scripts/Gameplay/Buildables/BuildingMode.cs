/*
 * Places a building in two clicks. EnterBuildMode checks that storage covers the cost, spawns a
 * copy of the building prefab as a preview and switches the game to Build state. Each Update then
 * moves the preview to the point on the ground under the mouse. A first left release fixes the
 * position and starts rotating, and a second release calls CreateBuilding, which takes the cost
 * and starts construction. Right click or Escape destroys the preview, and every building placed
 * through this component is switched into build mode while placement runs and back out afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BuildingMode : MonoBehaviour
{
    public LayerMask m_groundLayerMask;
    public LayerMask m_buildingLayerMask;
    [HideInInspector] public Building m_currentBuilding;
    public Vector2 m_gridNodeDiameter;
    public Vector2 m_gridOffset;

    private Grid m_pathfindingGrid;

    /// <summary>
    /// Only buildings committed by CreateBuilding, kept so that entering or leaving build mode can
    /// toggle SetBuildMode on all of them.
    /// </summary>
    private List<Building> placedBuildings = new List<Building>();

    private Vector3 rotatePosition;

    /// <summary>
    /// Set to false on entering build mode and true by ExpireBuildDelay 0.4 s later, so releases in
    /// that window do nothing.
    /// </summary>
    private bool buildDelayExpired = false;

    /// <summary>
    /// False while the preview follows the mouse, true once its position is fixed and the mouse
    /// only turns it.
    /// </summary>
    public bool rotating = false;
    private bool canPlaceThisFrame = false;

    public Vector3 checkBuildPos;
    public float checkRadius;

    private void Awake()
    {
        m_pathfindingGrid = GameObject.Find("Pathfinding").GetComponent<Grid>();
        canPlaceThisFrame = false;
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Everything below touches m_currentBuilding, which exists only while the game is in Build
        // state.
        if (GameManager.GetGameState() != GameState.Build)
            return;

        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
        {
            AbortBuildMode();
            return;
        }

        // Runs every frame before the click check, so the preview's state and position are current
        // when the release is handled.
        bool canPlace = UpdateBuildingPos();

        if (Input.GetMouseButtonUp(0))
        {
            if (!buildDelayExpired)
                return;

            // A valid release first switches to rotating, and a valid release while rotating
            // commits, so two valid releases are needed.
            if (rotating)
            {
                if (canPlace)
                    CreateBuilding();
            }
            else
            {
                if (canPlace)
                    rotating = true;
            }
        }
    }

    bool MousePosToGroundPoint(out Vector3 pos)
    {
        // Clicked on Ground
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float maxDist = 50f;
        // Only colliders on m_groundLayerMask within 50 units of the camera count, and a miss
        // leaves pos at the zero vector.
        if (Physics.Raycast(ray, out hit, maxDist, (int)m_groundLayerMask))
        {
            pos = hit.point;
            return true;
        }
        pos = new Vector3();
        return false;
    }

    bool UpdateBuildingPos()
    {
        Vector3 mousePos;
        bool clickedGround = MousePosToGroundPoint(out mousePos);

        // While rotating the position stays fixed. The preview is turned about the vertical axis
        // toward the mouse, and only when the ray hit ground.
        if (rotating)
        {
            // Rotate to point at mousePos
            Vector3 toMouse = mousePos - m_currentBuilding.transform.position;
            toMouse.y = 0f;
            if (clickedGround)
                m_currentBuilding.transform.rotation = Quaternion.LookRotation(toMouse, Vector3.up);
        }
        else if (clickedGround)
        {
            m_currentBuilding.transform.position = mousePos;
            m_currentBuilding.SetState(BuildingState.INACTIVE);
        }
        else
        {
            // With no ground under the mouse the preview is hidden and placement is refused
            // without the overlap test.
            m_currentBuilding.SetState(BuildingState.INVISIBLE);
            return false;
        }

        // The overlap test runs after the move or turn, so it checks the pose just set.
        if (!CanBuildAtPosition(m_currentBuilding.transform.position))
        {
            m_currentBuilding.SetState(BuildingState.ERROR);
            return false;
        }

        m_currentBuilding.SetState(BuildingState.INACTIVE);
        return true;
    }

    bool CanBuildAtPosition(Vector3 position)
    {
        // The box is centred 2 units above the ground point, with half-extents of half the
        // construction-site collider size, turned like the building, and any collider on
        // m_buildingLayerMask inside it blocks placement.
        checkBuildPos = position + Vector3.up * 2f;
        var colSize = m_currentBuilding.constructionSiteCollider.size / 2f;
        bool occupied = Physics.CheckBox(checkBuildPos, colSize, m_currentBuilding.transform.rotation, (int)m_buildingLayerMask);
        return !occupied;
    }

    public Building EnterBuildMode(Building building)
    {
        // Returns the new preview only on success. It returns null both when a preview already
        // exists and when resources fall short, because m_currentBuilding is still null then.
        if (m_currentBuilding == null)
        {
            if (HasResourcesToBuildBuilding(building))
            {
                buildDelayExpired = false;
                Invoke("ExpireBuildDelay", 0.4f);

                GameManager.SetGameState(GameState.Build, false);

                GameObject buildingObject = Instantiate(building.gameObject, Vector3.zero, building.transform.rotation) as GameObject;
                m_currentBuilding = buildingObject.transform.GetComponent<Building>();

                GUIManager.instance.panelManager.SwitchPanel(PanelType.INVALID);

                foreach (Building b in placedBuildings)
                    b.SetBuildMode(true);
            }
            return m_currentBuilding;
        }
        return null;
    }

    void ExpireBuildDelay()
    {
        buildDelayExpired = true;
    }

    void AbortBuildMode()
    {
        rotating = false;
        GameManager.SetGameState(GameState.Default, false);

        Destroy(m_currentBuilding.gameObject);
        m_currentBuilding = null;

        foreach (Building b in placedBuildings)
            b.SetBuildMode(false);
    }

    public bool HasResourcesToBuildBuilding(Building building)
    {
        // Each cost entry is compared on its own against the total that StorageManager reports for
        // its type.
        foreach (ResourceItem item in building.cost)
        {
            int buildingCost = item.amount;
            int totalAmount = StorageManager.instance.GetTotalResourceAmount(item.type);
            if (totalAmount < buildingCost)
                return false;
        }
        return true;
    }

    void CreateBuilding()
    {
        // Also checked here, so that a direct call within the 0.4 s window cannot commit.
        if (!buildDelayExpired)
            return;

        GameManager.SetGameState(GameState.Default, false);

        foreach (ResourceItem item in m_currentBuilding.cost)
            StorageManager.instance.RemoveResource(item.type, item.amount);

        GUIManager.instance.RefreshBaseStorageStats();
        m_currentBuilding.SetState(BuildingState.IN_CONSTRUCTION);

        // The building is recorded before m_currentBuilding is cleared, so the loop below includes
        // it.
        placedBuildings.Add(m_currentBuilding);
        m_currentBuilding = null;
        rotating = false;

        foreach (Building b in placedBuildings)
            b.SetBuildMode(false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
    }
}
