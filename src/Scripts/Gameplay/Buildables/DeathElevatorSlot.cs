/*
 * Tracks one position on an elevator by wrapping a transform and an index, and records which
 * settler, if any, holds it; the two setters always change the occupancy flag and the settler
 * reference together.
 */
using UnityEngine;

public class ElevatorSlot
{
    private bool occupied;
    private int slotIndex;
    private Transform transform;
    private Settler settler;
    private int index;

    public ElevatorSlot(Transform _transform, int _index)
    {
        transform = _transform;
        index = _index;
    }

    public bool IsOccupied()
    {
        return occupied;
    }

    public void SetOccupied(Settler _settler)
    {
        settler = _settler;
        occupied = true;
    }

    public void SetUnoccupied()
    {
        settler = null;
        occupied = false;
    }

    public Vector3 GetPosition() { return transform.position; }
    public Settler GetSettler() { return settler; }
    public int GetIndex() { return index; }
}
