/*
 * Walks a settler into a tower, where it stands at the shoot point with a musket shown and works
 * the tower's targeting. When the tower has no target, it takes the closest enemy if that enemy is
 * in range, and each update calls AttackTarget. The tower's busy flag keeps a second settler out.
 * Exit resets the tower, restores the settler's hand item and puts the settler back at its entry
 * position.
 */
using UnityEngine;

public class State_Settler_Tower : State<Settler>
{
    public bool insideTower;
    public Tower tower;

    private Vector3 entryPosition;
    /// <summary>
    /// Static, so a single flag is shared by every tower state.
    /// </summary>
    static bool sentEventToTutorial = false;

    public void Initialize(Settler settler, Tower tower)
    {
        this.tower = tower;
        insideTower = false;
        entryPosition = tower.transform.position;
        settler.navMeshController.SetDestination(tower.interactionCollider, 0.5f, true);
    }

    public override EntityState Update(Settler settler)
    {
        if (tower == null)
        {
            return EntityState.Idle;
        }


        if (!insideTower)
        {
            if (settler.navMeshController.ReachedDestination())
            {
                if (tower.busy)
                {
                    return EntityState.Idle;
                }

                if (!sentEventToTutorial)
                {
                    sentEventToTutorial = true;
                }

                settler.navMeshController.StopAgent();
                settler.animController.SetAnimation(SettlerAnimationStates.Idle);
                tower.busy = true;
                insideTower = true;
                // The position before entering is saved so Exit can put the settler back there.
                entryPosition = settler.transform.position;
                settler.transform.position = tower.shootPoint.position;
                settler.gear.ShowGearItem(GearType.Musket);


            }
        }
        else
        {

            // With no target, the enemy closest to the settler is taken only if the tower can
            // reach it; otherwise the settler idles.
            if (!tower.HasTarget())
            {
                Entity target = EntityManager.instance.GetClosestEntity(EntityType.Enemy, settler.transform.position);

                if (target != null && tower.TargetIsInRange(target))
                {
                    tower.SetTarget(target, settler);
                }
                else
                {
                    settler.animController.SetAnimation(SettlerAnimationStates.Idle);
                }
            }
            else if (tower.HasTarget())
            {
                settler.animController.SetAnimation(SettlerAnimationStates.Attack_Ranged);
            }

            // Called on every update, whether or not a target was found.
            tower.AttackTarget();
        }

        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        // Reset only if this settler occupied the tower, so a tower claimed by another settler is
        // left alone.
        if (tower != null && insideTower)
        {
            tower.Reset();
        }
        tower = null;
        if (settler.gear != null)
        {
            // Swaps the musket shown at entry back to the settler's hand item.
            settler.gear.ShowGearItem(settler.handItem.type);
        }
        if (insideTower)
        {
            insideTower = false;
            settler.transform.position = entryPosition;
        }
    }
}
