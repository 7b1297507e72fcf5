/*
 * Lets a settler stationed in the tower shoot a target. SetTarget stores the target, the settler
 * and the settler's musket. AttackTarget accumulates frame time, turns the settler toward the
 * target and fires on the attack interval while the target is in range; otherwise it levels the
 * settler's facing. Reset clears all of this state.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    public Transform shootPoint;
    public Collider interactionCollider;

    public TowerInfo info;

    public bool busy;

    private float attackTimer;

    public Entity target;
    private Settler settler;
    private Gear_Musket musket;

    private void OnDrawGizmos()
    {
        if (shootPoint != null)
        {
        }
    }

    public void SetTarget(Entity target, Settler settler)
    {
        this.target = target;
        this.settler = settler;
        this.musket = settler.GetComponentInChildren<Gear_Musket>();
    }

    public void AttackTarget()
    {
        if (target != null && TargetIsInRange(target))
        {
            attackTimer += Time.deltaTime;

            // Aims at a point 3 units above the target and turns a fraction of the way each frame,
            // so the settler swings smoothly.
            Quaternion lookDir = Quaternion.LookRotation(target.transform.position + Vector3.up * 3f - settler.transform.position, Vector3.up);
            settler.transform.rotation = Quaternion.Lerp(settler.transform.rotation, lookDir, Time.deltaTime * 4f);

            if (attackTimer >= info.attackSpeed)
            {
                attackTimer -= info.attackSpeed;

                settler.animController.ActivateAttackAnimation();
                settler.gear.SetMusketLine(target.transform.position);
                
                if (musket.gunParticlesOne != null)
                {
                    musket.gunParticlesOne.Play();
                }
                

                target.Damage(info.damage, true);


                // Clearing a dead target makes HasTarget and the next AttackTarget see no target.
                if (target.IsDead())
                    target = null;
            }
        }
        else if (target != null && settler != null)
        {
            Vector3 fromLook = settler.transform.position;
            Vector3 toLook = settler.transform.position + settler.transform.forward;
            // Keeps the current heading but drops any pitch left over from aiming.
            toLook.y = fromLook.y;

            settler.transform.rotation = Quaternion.LookRotation(toLook - fromLook, Vector3.up);
        }
    }

    public bool HasTarget()
    {
        if (target == null)
            return false;

        if (!TargetIsInRange(target))
            return false;

        if (target.IsDead())
            return false;

        return true;
    }

    public void Reset()
    {
        attackTimer = 0;
        target = null;
        settler = null;
        musket = null;
        busy = false;
    }

    public bool TargetIsInRange(Entity entity)
    {
        if (entity == null)
            return false;

        Vector3 posSelf = shootPoint.position;
        Vector3 posEntity = entity.transform.position;
        // Heights are zeroed so range is measured horizontally; a shoot point at (0,10,0) and a
        // target at (3,0,4) are 5 apart.
        posSelf.y = posEntity.y = 0;

        float dist = Vector3.Distance(posSelf, posEntity);
        if (dist <= info.range)
            return true;

        return false;
    }
}
