/*
 * Walks an enemy or settler to a destination through its navMeshController and reports Idle on
 * arrival. Initialize picks the walking animation by the entity's concrete type and then issues
 * the path. When attackFirstPossible is set and the entity is a settler, each Update also looks
 * for the nearest living enemy within 8 units and passes it to the settler's SwitchToCombat.
 */
using UnityEngine;

public class State_Travel<T> : State<T>
{
    private Entity entity;
    private bool attackFirstPossible;

    public void Initialize(Entity entity, Vector3 destination, bool attackFirstPossible = false)
    {
        this.attackFirstPossible = attackFirstPossible;
        this.entity = entity;
        if (entity is Enemy)
        {
            entity.animController.SetAnimation(EnemyAnimationStates.Walking);
        }
        else if (entity is Settler)
        {
            entity.animController.SetAnimation(SettlerAnimationStates.Walking);
        }
        entity.navMeshController.SetDestination(destination, 0.5f, true);
    }

    public override EntityState Update(T obj)
    {
        // The scan runs on every Update while the flag is set, not just once, and the arrival
        // check below still runs after a combat switch in the same call.
        if (attackFirstPossible)
        {
            if (entity is Settler)
            {
                System.Collections.Generic.List<Entity> enemies = EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy);

                float currentMin = float.MaxValue;
                Enemy closest = null;

                foreach (Enemy enemy in enemies)
                {
                    if (enemy == null)
                    {
                        continue;
                    }
                    if (enemy.IsDead())
                    {
                        continue;
                    }

                    float distance = Vector3.Distance(enemy.transform.position, entity.transform.position);

                    // Only enemies within 8 units compete: living enemies at 5, 7 and 9 units give
                    // the one at 5, while a lone enemy at 9 leaves closest null.
                    if (distance <= 8f)
                    {
                        if (distance < currentMin)
                        {
                            currentMin = distance;
                            closest = enemy;
                        }
                    }
                }

                if (closest != null)
                {
                    Settler s = entity as Settler;
                    s.SwitchToCombat(closest);
                }
            }
        }

        if (entity.navMeshController.ReachedDestination())
        {
            return EntityState.Idle;
        }
        return EntityState.None;
    }

    public override void Exit(T obj)
    {

    }
}
