/*
 * Walks a settler to a refinery, claims it through its Busy flag, and keeps calling Refine on each
 * update while CanRefine holds; once it can't, the state asks for Idle. PlayHitSound passes
 * straight through to the refinery. Exit releases the refinery and returns the settler to where it
 * stood before it was moved to the refine point.
 */
using UnityEngine;

public class State_Settler_Refine : State<Settler>
{
    private Refinary refinary;
    private Vector3 entryPosition;
    private bool isRefining;

    public void Initialize(Settler settler, Refinary refinary)
    {
        this.refinary = refinary;
        isRefining = false;
        // Overwritten on arrival with the settler's own position, just before it is moved onto the
        // refine point.
        entryPosition = refinary.transform.position;
        settler.navMeshController.SetDestination(refinary.interactionCollider, 0.5f, true);
        settler.animController.SetAnimation(SettlerAnimationStates.Walking);
    }

    public void PlayHitSound()
    {
        refinary.PlayHitSound();
    }

    public override EntityState Update(Settler settler)
    {
        if (refinary == null)
        {
            return EntityState.Idle;
        }

        if (!isRefining)
        {
            if (settler.navMeshController.ReachedDestination())
            {
                // A refinery already claimed by another settler sends this one to Idle without
                // moving it.
                if (refinary.Busy)
                {
                    return EntityState.Idle;
                }

                settler.navMeshController.StopAgent();
                refinary.Busy = true;
                settler.animController.SetAnimation(refinary.animation);
                isRefining = true;
                entryPosition = settler.transform.position;
                settler.transform.position = refinary.refinePoint.position;
                settler.transform.rotation = refinary.refinePoint.rotation;
            }
        }
        else
        {
            // Refine runs once per Update, so its pace follows the state machine's update rate.
            if (refinary.CanRefine())
            {
                refinary.Refine();
            }
            else
            {
                return EntityState.Idle;
            }
        }


        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        if (refinary != null)
        {
            if (isRefining)
            {
                refinary.Busy = false;
                settler.transform.position = entryPosition;
            }
            refinary = null;
        }
        // Reset outside the null check so it is cleared even when refinary was already null.
        isRefining = false;
    }
}
