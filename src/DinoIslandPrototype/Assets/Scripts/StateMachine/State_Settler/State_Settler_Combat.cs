/*
 * Settler state that faces, approaches and attacks an Entity target. Update turns toward the
 * target, and when the target is gone or dead it picks the closest live enemy within 6 units, or
 * returns Idle if none qualifies. The settler walks through navMeshController until it is inside
 * the weapon's autoAttackRange while attackTimer counts up to attackSpeed. When both flags hold,
 * Update starts the attack animation. AttackEntity, called separately, lands the hit, plays the
 * weapon sound, and clears the timer and both flags for the next cycle.
 */
using UnityEngine;

public class State_Settler_Combat : State<Settler> 
{
    private Entity target;

    private bool isWithinRange = false;
    private bool isTimeOK = false;

    /// <summary>
    /// Starts at 5, so the first attack is ready at once for any weapon whose attackSpeed is 5 or
    /// less.
    /// </summary>
    public float attackTimer = 5;

    public State_Settler_Combat()
    {

    }
    public void Initialize(Settler settler, Entity target)
    {
        this.target = target;
        settler.animController.SetSettlerWeapon(settler.handItem.type);

    }

    /// <summary>
    /// Completes one attack cycle; clearing the flags here is what lets Update resume range and
    /// timer checks afterwards.
    /// </summary>
    public void AttackEntity(Settler settler)
    {
        if (target == null)
        {
            Debug.Log("AttackTarget was called without any valid target");
            return;
        }
        settler.AttackTarget(target);
        if(settler.handItem.type == GearType.Musket)
        {
            settler.gear.SetMusketLine(target.transform.position);
            AudioManager.PlayAudioSource(settler.audioContainer.GetAudioSource(SettlerSounds.SHOT), 0.7f, 1.3f, true);
        }
        else if(settler.handItem.type == GearType.Mortar)
        {
            AudioManager.PlayAudioSource(settler.audioContainer.GetAudioSource(SettlerSounds.MORTAR_SHOT), 0.7f, 1.3f, true);
        }
        else
        {
            settler.gear.SetMacheteTrailActive(false);
            AudioManager.PlayAudioSource(settler.audioContainer.GetAudioSource(SettlerSounds.MELEE_HIT), 0.7f, 1.3f, true);
        }
        attackTimer = 0;
        isTimeOK = false;
        isWithinRange = false;
        settler.animController.DeactivateAttackAnimation();
        
    }

    public override EntityState Update(Settler settler)
    {
        if (target != null)
        {
            // Zeroing y keeps the rotation to a turn around the vertical axis so the settler does
            // not tilt toward higher or lower targets.
            Vector3 targetDir = target.transform.position - settler.transform.position;
            targetDir.y = 0;
            settler.transform.rotation = Quaternion.LookRotation(targetDir);
        }
        if(target == null || target.IsDead())
        {
            Entity closestEnemy = EntityManager.instance.GetClosestEntity(EntityType.Enemy, settler.transform.position);
             
            if(closestEnemy == null || closestEnemy.IsDead())
            {
                return EntityState.Idle;
            }
            else
            {
                float dist = Vector3.Distance(closestEnemy.transform.position, settler.transform.position);
                // For example, an enemy 5.5 units away becomes the new target, while one 6 or more
                // units away sends the settler to Idle.
                if (dist < 6)
                {
                    target = closestEnemy;
                }
                else
                {
                    return EntityState.Idle;
                }
            }
        }
        // Releasing the 1 key attacks the target directly, bypassing the range and timer checks.
        if(Input.GetKeyUp(KeyCode.Alpha1))
        {
            settler.AttackTarget(target);
        }
        // Once both flags are true this branch repeats every frame and the else branch is skipped,
        // so range and timer stay frozen until AttackEntity or Exit clears them.
        if (isWithinRange && isTimeOK)
        {
            settler.animController.ActivateAttackAnimation();
            settler.gear.SetMacheteTrailActive(true);
       
        }
        else
        {
            float distance = Vector3.Distance(settler.transform.position, target.transform.position);
            Gear_Weapon handWeapon = settler.handItem;
            if (distance <= handWeapon.autoAttackRange)
            {
                isWithinRange = true;
                settler.navMeshController.StopAgent();
                if (settler.handItem.type == GearType.Musket || settler.handItem.type == GearType.Mortar)
                {
                    settler.animController.SetAnimation(SettlerAnimationStates.Attack_Ranged);
                }
                else if (settler.handItem.type == GearType.Hammer || settler.handItem.type == GearType.Machete)
                {
                    settler.animController.SetAnimation(SettlerAnimationStates.Attack_Meele);
                }
            }
            else
            {
                isWithinRange = false;
                // Re-sent every frame while out of range, so the route follows a target that
                // moves.
                settler.navMeshController.SetDestination(target.transform, 1);
                settler.animController.SetAnimation(SettlerAnimationStates.Walking);
                settler.navMeshController.StartAgent();
            }

            // The timer only grows while not ready; with attackSpeed 1.2 after a reset, the flag
            // turns true on the first frame where the sum of deltaTime reaches 1.2.
            if (attackTimer >= handWeapon.attackSpeed)
            {
                isTimeOK = true;
            }
            else
            {
                isTimeOK = false;
                attackTimer += Time.deltaTime;
            }
        }
         
        return EntityState.None;
    }

    /// <summary>
    /// Clearing the flags stops a re-entered combat state from attacking at once because of stale
    /// readiness from the previous visit.
    /// </summary>
    public override void Exit(Settler settler)
    {
        isTimeOK = false;
        isWithinRange = false;
        settler.gear.SetMacheteTrailActive(false);
        
    }
}
