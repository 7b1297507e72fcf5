/*
 * Revives a downed settler in two phases: first walking to it, then channeling for reviveTime
 * before calling GetRevived and returning Idle. Initialize skips the walk when the rescuer already
 * stands within one unit.
 */
using UnityEngine;

public class State_Settler_Revive : State<Settler>
{
    private float timer;
    private float reviveTime;

    private int reviveHealth;
    private bool reviving;

    private Settler damagedSettler;

    public void Initialize(Settler settler, Settler damagedSettler)
    {
        this.damagedSettler = damagedSettler;
        reviving = false;
        timer = 0f;
        reviveHealth = settler.reviveHealth;
        reviveTime = settler.reviveTime;

        if (IsWithinRange(settler.transform.position, damagedSettler.transform.position))
        {
            reviving = true;
            settler.animController.SetAnimation(SettlerAnimationStates.Reviving);
        }
        else
        {
            // The path targets the injured settler's position as it is at this moment, so later
            // movement by that settler does not update it.
            settler.navMeshController.SetDestination(damagedSettler.transform.position, 1f,true);
        }
    }

    public override EntityState Update(Settler settler)
    {
        if (reviving)
        {
            timer += Time.deltaTime;
            

            if (timer > reviveTime)
            {
                damagedSettler.GetRevived(reviveHealth);
                return EntityState.Idle;
            }
        }
        else
        {
            if (settler.navMeshController.ReachedDestination())
            {
                // The timer starts counting on the next Update, because it only advances while
                // reviving is already true.
                reviving = true;
                settler.animController.SetAnimation(SettlerAnimationStates.Reviving);
            }
        }
        

        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        
    }

    private bool IsWithinRange(Vector3 settlerPos, Vector3 revivePos)
    {
        float distance = Vector3.Distance(settlerPos, revivePos);

        // The check is inclusive, so exactly 1.0 units apart counts as in range, and 0.8 apart
        // starts the revive immediately.
        if (distance <= 1f)
        {
            return true;
        }
        return false;
    }
}
