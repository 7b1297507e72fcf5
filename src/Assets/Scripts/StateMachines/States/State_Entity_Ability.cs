/*
 * Drives an entity through using a gear item's ability. Initialize sends it walking to the item's
 * ability position, and Update waits for arrival, then either fires the ability at once or starts
 * its animation. After that it polls the item until it reports completion. Exit lets the item
 * leave its ability state and turns off a settler's machete trail.
 */
using UnityEngine;

public class State_Entity_Ability<T> : State<T>
{
    private Entity entity;
    private Gear_Item item;
    private bool abilityStarted;

    public void Initialize(Entity entity, Gear_Item item)
    {
        // Re-initializing with a different item first lets the previous item leave its ability
        // state; re-using the same item skips this call.
        if (this.item != null && this.item != item)
        {
            this.item.ExitAbilityState();
        }


        // Reset so the next Update starts again from the travel phase.
        abilityStarted = false;
        this.entity = entity;
        this.item = item;

        entity.navMeshController.SetDestination(item.GetAbilityPosition(), item.interactionRadius, true);


        // The walking animation is only set while the entity is still away from the target; one
        // already there keeps its current animation until Update starts the ability.
        if (!entity.navMeshController.ReachedDestination())
        {
            if (entity is Enemy)
            {
                entity.animController.SetAnimation(EnemyAnimationStates.Walking);
            }
            else if (entity is Settler)
            {
                entity.animController.SetAnimation(SettlerAnimationStates.Walking);
            }
        }
    }

    public void UseAbility()
    {
        item.UseAbility();
    }

    public override EntityState Update(T obj)
    {
        // Two phases: before abilityStarted, wait for arrival; after it, wait for
        // item.abilityCompleted.
        if (!abilityStarted)
        {
            if (entity.navMeshController.ReachedDestination())
            {
                entity.navMeshController.StopAgent();

                // Items with no ability animation fire immediately; for animated abilities this
                // method only starts the animation and never calls UseAbility itself.
                if (item.abilityAnimation == AbilitiesAnimationStates.None)
                {
                    UseAbility();
                }

                else if (entity is Enemy)
                {
                    entity.animController.SetAbilityAnimation(item.abilityAnimation, entity.type);
                }
                else if (entity is Settler)
                {
                    entity.animController.SetAbilityAnimation(item.abilityAnimation, entity.type);

                    if (item is Gear_Machete)
                    {
                        (entity as Settler).gear.SetMacheteTrailActive(true);
                    }
                }

                // Set even when the entity is neither Enemy nor Settler, so such an entity goes
                // straight to waiting on abilityCompleted.
                abilityStarted = true;
            }
        }
        else
        {
            if (item.abilityCompleted)
            {
                return EntityState.Idle;
            }
        }
        return EntityState.None;
    }

    public override void Exit(T obj)
    {
        // item is still null if Initialize was never called.
        if (item != null)
        {
            item.ExitAbilityState();
        }

        if (entity is Settler)
        {
            Settler s = entity as Settler;

            if (item is Gear_Machete)
            {
                s.gear.SetMacheteTrailActive(false);
            }
        }
    }
}
