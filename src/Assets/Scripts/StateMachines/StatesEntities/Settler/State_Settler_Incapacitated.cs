/*
 * Downs a settler: it plays the incapacitated animation, halts the agent, stores the bleed-out
 * time and zeroes the timer.
 */
using UnityEngine;

public class State_Settler_Incapacitated : State<Settler>
{
    private float timer;
    private float bleedOutTime;


    public void Initialize(Settler settler)
    {
        settler.animController.SetAnimation(SettlerAnimationStates.Incapacitated);
        settler.navMeshController.StopAgent();
        bleedOutTime = settler.bleedOutTimer;
        timer = 0f;
    }

    public override EntityState Update(Settler settler)
    {
        // Never requests a transition from here.
        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {

    }
}
