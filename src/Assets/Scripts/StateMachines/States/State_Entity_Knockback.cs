/*
 * Pushes an entity along a flattened direction toward a point fixed at Initialize, and reports
 * Combat once the entity is within one unit of that point.
 */
using UnityEngine;

public class State_Entity_Knockback<T> : State<T>
{
    private Entity entity;
    private Vector3 direction;
    private Vector3 target;

    public void Initialize(Entity entity,Vector3 direction, float distance)
    {
        // Zeroing y before normalizing keeps the push horizontal; a zero direction normalizes to
        // zero, which puts target at the start point, so Update reports Combat at once.
        direction.y = 0;
        direction.Normalize();
        this.entity = entity;
        this.direction = direction;
        target = entity.transform.position + direction * distance;
    }

    public override EntityState Update(T obj)
    {
        if (entity == null)
        {
            return EntityState.Idle;
        }
        // Lerp moves the entity by a fraction deltaTime*3 of the remaining gap each frame (5% at
        // 60 fps), so it eases in and never lands exactly on target, hence the one-unit threshold
        // below.
        entity.transform.position = Vector3.Lerp(entity.transform.position, target, Time.deltaTime * 3f);

        float distance = Vector3.Distance(entity.transform.position, target);

        if (distance <= 1f)
        {
            return EntityState.Combat;
        }

        return EntityState.None;
    }

    public override void Exit(T obj)
    {

    }
}
