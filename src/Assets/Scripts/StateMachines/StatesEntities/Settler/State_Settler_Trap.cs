/*
 * Walks a settler onto a trap and arms it, returning Idle once the trap reports that it is set.
 */
using UnityEngine;

public class State_Settler_Trap : State<Settler>
{
    private Trap trap;
    private bool isWithinRange;

    public void Initialize(Settler settler, Trap trap)
    {
        this.trap = trap;
    }

    public override EntityState Update(Settler settler)
    {
        if (trap.GetSetTrap())
        {
            return EntityState.Idle;
        }

        // Arming happens on the Update after the settler got within 0.5 units, not on the frame it
        // arrived.
        if (isWithinRange)
        {
            trap.SetTrap();
            return EntityState.Idle;
        }

        float dist = Vector3.Distance(settler.transform.position, trap.transform.position);

        if (dist <= 0.5f)
        {
            isWithinRange = true;
            settler.navMeshController.StopAgent();
        }
        else
        {
            isWithinRange = false;
            // The destination is issued again on every frame while the settler is out of range.
            settler.navMeshController.SetDestination(trap.transform.position, 0f, true);
        }


        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        // Initialize leaves this flag unchanged, so clearing it here stops a reused instance from
        // arming the trap at once.
        isWithinRange = false;
    }
}
