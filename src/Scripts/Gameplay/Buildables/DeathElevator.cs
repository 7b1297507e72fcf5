/*
 * Moves elevatorMovable between two target points, one on the island and one in the jungle, at
 * speed units per second. StartTravel sets the direction through status, and Update steps toward
 * the matching target each frame. On arrival Update sets the resting status and fires the "Landed"
 * trigger, and an arrival on the island also updates enemy despawning. Settler slots are built in
 * Start from settlerSlots, and the lookup methods scan them in index order. Start sends the
 * elevator down at once, so the initial ON_ISLAND status lasts only until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public float speed = 10f;
    private ElevatorStatus status = ElevatorStatus.ON_ISLAND;
    private CameraSwitch cameraSwitch;

    /// <summary>
    /// Built in CreateSlots, one per settlerSlots entry, with the slot's index equal to its
    /// position in the list.
    /// </summary>
    private List<ElevatorSlot> slots;
    public Transform[] settlerSlots;

    public Transform floorMiddle;
    public Transform exitSpot;
    public Transform targetPointIsland;
    public Transform targetPointJungle;
    public Transform elevatorMovable;

    public Storage baseStorage;
    public EnemyDespawning enemyDespawning;

    public Animator rotateAnimator;

    private void Awake()
    {
        slots = new List<ElevatorSlot>();
        cameraSwitch = FindObjectOfType<CameraSwitch>();
        enemyDespawning = FindObjectOfType<EnemyDespawning>();
    }

    private void Start()
    {
        CreateSlots();
        StartTravel(false);
    }

    private void Update()
    {
        if (status == ElevatorStatus.MOVING_UP)
        {
            elevatorMovable.position = Vector3.MoveTowards(elevatorMovable.position, targetPointIsland.position, speed * Time.deltaTime);

            // MoveTowards returns the target itself once it is within one step, so this equality
            // is reached and arrival fires on that frame.
            if (elevatorMovable.position == targetPointIsland.position)
            {
                SetStatus(ElevatorStatus.ON_ISLAND);
                rotateAnimator.SetTrigger("Landed");
                enemyDespawning.UpdateDespawn();
            }
        }
        else if (status == ElevatorStatus.MOVING_DOWN)
        {
            elevatorMovable.position = Vector3.MoveTowards(elevatorMovable.position, targetPointJungle.position, speed * Time.deltaTime);

            if (elevatorMovable.position == targetPointJungle.position)
            {
                SetStatus(ElevatorStatus.IN_JUNGLE);
                rotateAnimator.SetTrigger("Landed");
            }
        }
    }

    void CreateSlots()
    {
        slots.Clear();
        for (int i = 0; i < settlerSlots.Length; i++)
            slots.Add(new ElevatorSlot(settlerSlots[i], i));
    }

    /// <summary>
    /// Returns the free slot with the lowest index, or null when every slot is occupied.
    /// </summary>
    public ElevatorSlot GetFreeSlot()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            ElevatorSlot slot = slots[i];
            if (!slot.IsOccupied())
                return slot;
        }
        return null;
    }

    public int GetNumberOfFreeSlot()
    {
        int count = 0;
        for (int i = 0; i < slots.Count; i++)
        {
            ElevatorSlot slot = slots[i];
            if (!slot.IsOccupied())
                count++;
        }
        return count;
    }

    public bool IsAnySettlerInElevator()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].IsOccupied())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Frees every slot whose index matches. Indices are unique after CreateSlots, so at most one
    /// slot changes, and an unknown index changes nothing.
    /// </summary>
    public void RemoveSettler(int slotIndex)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            ElevatorSlot slot = slots[i];
            if (slot.GetIndex() == slotIndex)
                slot.SetUnoccupied();
        }
    }

    /// <summary>
    /// Does not check the current status, so a call mid-trip reverses the direction at once. It
    /// always returns true.
    /// </summary>
    public bool StartTravel(bool up)
    {
        // Travel up or down
        if (!up)
            status = ElevatorStatus.MOVING_DOWN;
        else
            status = ElevatorStatus.MOVING_UP;


        rotateAnimator.SetTrigger("Travel");

        return true;
    }

    void SwitchCameraLayer()
    {
        if (cameraSwitch)
            cameraSwitch.SwitchLayer();
    }

    public List<Settler> GetSettlers()
    {
        List<Settler> settlers = new List<Settler>();
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].IsOccupied())
                settlers.Add(slots[i].GetSettler());
        }
        return settlers;
    }

    public ElevatorStatus GetStatus()
    {
        return status;
    }

    public void SetStatus(ElevatorStatus _status)
    {
        status = _status;
    }

    public Vector3 GetFloorMiddle()
    {
        return floorMiddle.position;
    }

    public Vector3 GetExitSpot()
    {
        return exitSpot.position;
    }


    /// <summary>
    /// Arrow keys start a trip up or down.
    /// </summary>
    void DebugUpdate()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            StartTravel(true);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            StartTravel(false);
        }
    }
}
