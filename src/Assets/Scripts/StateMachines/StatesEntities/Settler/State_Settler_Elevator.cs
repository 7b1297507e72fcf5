/*
 * Walks a settler to an elevator, parks it in a free slot and keeps it pinned there while the
 * elevator moves. Exit frees the slot, moves the settler to the exit spot and sets its location
 * from where the elevator stopped. The settler's locationStatus and the private m_inElevator flag
 * together mark boarding. m_slot is only set once a slot has been taken.
 */
using UnityEngine;

public class State_Settler_Elevator : State<Settler>
{
    private ElevatorSlot m_slot;

    public Elevator m_elevator;
    private bool m_inElevator;

    public void Initialize(Settler settler, Elevator elevator)
    {
        m_elevator = elevator;
        m_inElevator = false;
        // 3f is the arrival radius around the floor middle.
        settler.navMeshController.SetDestination(elevator.GetFloorMiddle(), 3f, true);
        settler.animController.SetAnimation(SettlerAnimationStates.Walking);
    }

    public override EntityState Update(Settler settler)
    {
        // A settler still walking to the elevator gives up with Idle as soon as the elevator is
        // moving up or down.
        if (settler.locationStatus != LocationStatus.IN_ELEVATOR && !m_inElevator)
        {
            if (m_elevator.GetStatus() == ElevatorStatus.MOVING_UP || m_elevator.GetStatus() == ElevatorStatus.MOVING_DOWN)
            {
                return EntityState.Idle;
            }
        }
        else if (settler.locationStatus == LocationStatus.IN_ELEVATOR || m_inElevator)
        {
            // Snapped to the slot position on every update while boarded.
            settler.transform.position = m_slot.GetPosition();

            if (m_elevator.GetStatus() == ElevatorStatus.MOVING_DOWN || m_elevator.GetStatus() == ElevatorStatus.MOVING_UP)
            {
                settler.isInMovingElevator = true;
            }
            else
            {
                settler.isInMovingElevator = false;
            }
        }


        // Boarding happens once, on arrival, and only if the elevator is stopped and a slot is
        // free; either failure returns Idle.
        if (settler.navMeshController.ReachedDestination() && settler.locationStatus != LocationStatus.IN_ELEVATOR && !m_inElevator)
        {

            if (m_elevator.GetStatus() == ElevatorStatus.MOVING_UP || m_elevator.GetStatus() == ElevatorStatus.MOVING_DOWN)
            {
                return EntityState.Idle;
            }

            m_slot = m_elevator.GetFreeSlot();

            if (m_slot == null)
            {
                return EntityState.Idle;
            }

            settler.transform.position = m_slot.GetPosition();
            m_slot.SetOccupied(settler);
            // The slot index is stored on the settler because Exit frees the slot by index, not
            // through m_slot.
            settler.elevatorSlotIndex = m_slot.GetIndex();
            m_inElevator = true;
            settler.locationStatus = LocationStatus.IN_ELEVATOR;

            // Refreshed after locationStatus is set, so they see the settler as IN_ELEVATOR.
            GUIManager.instance.gearSelection.Refresh();
            settler.animController.SetAnimation(SettlerAnimationStates.Idle);
            GUIManager.instance.RefreshBaseStorageStats();
            return EntityState.None;
        }
        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        // Only a boarded settler is unloaded; one that left while still walking needs no cleanup.
        if (settler.locationStatus == LocationStatus.IN_ELEVATOR)
        {
            m_elevator.RemoveSettler(settler.elevatorSlotIndex);
            settler.transform.position = m_elevator.GetExitSpot();
            m_inElevator = false;
            // Location follows the elevator's stop, IN_JUNGLE or ON_ISLAND; for any other status,
            // such as still moving, locationStatus stays IN_ELEVATOR.
            if (m_elevator.GetStatus() == ElevatorStatus.IN_JUNGLE)
            {
                settler.locationStatus = LocationStatus.IN_JUNGLE;
            }
            else if (m_elevator.GetStatus() == ElevatorStatus.ON_ISLAND)
            {
                settler.locationStatus = LocationStatus.ON_ISLAND;
            }

            settler.isInMovingElevator = false;
        }
    }
}
