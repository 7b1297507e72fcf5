/*
 * Combat state for an enemy: it chases one settler, switches targets when that one falls, and
 * attacks on a timer. Update returns EntityState.None to stay in combat, or another state to leave
 * it. Distance to the target is checked every 0.2 seconds. Meanwhile attackTimer advances each
 * call until it reaches the hand item's attackSpeed. Only when the target is in range and the
 * timer has run out does it start the attack or ability animation. AttackEntity and UseAbility
 * reset both flags and the timer, so each strike begins a new cycle.
 */
using UnityEngine;

public class State_Enemy_Combat : State<Enemy> {

    public delegate EntityState CombatVariation(Enemy enemy);

    bool isWithinRange = false;
    bool isTimeOK = false;

    Entity target;

    public float attackTimer;
    float updateTimer;

    /// <summary>
    /// This must run before Update, which casts target to Settler and reads it.
    /// </summary>
    public void Initialize(Enemy enemy, Entity target)
    {
        this.target = target;
        enemy.navMeshController.SetDestination(target.transform, 0f);
    }

    /// <summary>
    /// Resets attackTimer and the flags like AttackEntity does, but leaves updateTimer alone, so
    /// range is rechecked only at the next 0.2-second mark.
    /// </summary>
    public void UseAbility(Enemy enemy) 
    {
        enemy.handItem.UseAbility();
        attackTimer = 0f;
        isTimeOK = false;
        isWithinRange = false;
        enemy.animController.SetAnimation(EnemyAnimationStates.Idle);
    }

    public void AttackEntity(Enemy enemy)
    {
        if (target == null)
        {
            Debug.Log("AttackTarget was called without any valid target");
            return;
        }

        AudioSource attackSound = enemy.audioContainer.GetAudioSource(EnemySounds.BASIC_ATTACK);
        AudioManager.PlayAudioSource(attackSound, 0.9f, 1.1f);
        enemy.handItem.Attack(enemy, target);
        attackTimer = 0f;
        updateTimer = 10; // Set to 10 so that it will resume very fast if we were very close
        isTimeOK = false;
        isWithinRange = false;
        enemy.animController.SetAnimation(EnemyAnimationStates.Idle);
    }

    public override EntityState Update(Enemy enemy)
    {
        updateTimer += Time.deltaTime;
        // The cast assumes target is a Settler; a null target simply gives a null settler.
        Settler settler = (Settler)target;

        // If we can no longer pay attention to our current target, and it is because of being Out of the jungle - move us back
        if (!enemy.IsAValidTarget(settler))
        {
            // On the island the enemy raids, or escapes if it carries stolen food. In the jungle
            // it idles. Anywhere else it stops its agent and carries on with the checks below.
            if (enemy.locationStatus == LocationStatus.ON_ISLAND)
            {
                if (enemy.stolenFoodMesh.activeSelf)
                {
                    return EntityState.Escape;
                }

                return EntityState.Raid;
            }
            else if(enemy.locationStatus == LocationStatus.IN_JUNGLE)
            {
                return EntityState.Idle;
            } 
            else
            {
                enemy.navMeshController.StopAgent();
            }
        }
        
        // NOTE: Use ability if possible. 
        // Check if target is incapacitated, or if it was destroyed - switch to next target.
        if (target == null || target.IsDead() || settler.IsIncapacitated() || target.locationStatus != enemy.locationStatus)
        {
            // A replacement target gets the same chase setup as Initialize. If none is found, the
            // idle state is set up before returning Idle.
            Settler newTarget = enemy.FindValidSettlerTarget();
            
            if (newTarget != null)
            {
                target = newTarget;
                enemy.navMeshController.SetDestination(target.transform, 0f);
            }
            else
            {
                enemy.animController.SetAnimation(EnemyAnimationStates.Idle);
                enemy.state_idle.Initialize(enemy);
                return EntityState.Idle;
            }
        }

        // NOTE: Check if we can attack and if so, do it.
        if (isWithinRange && isTimeOK)
        {
            // This branch only starts animations and TargetAbility. attackTimer and the flags stay
            // set until AttackEntity or UseAbility resets them, so the branch repeats on every
            // call until then.
            if (enemy.handItem.AbilityIsReady() && enemy.handItem.abilityAnimation != AbilitiesAnimationStates.None)
            {
                AudioSource roarSource = enemy.audioContainer.GetAudioSource(EnemySounds.BEAR_STOMP_ROAR);
                if(roarSource != null)
                {
                    AudioManager.PlayAudioSource(roarSource, 0.9f, 1.1f);
                }

                enemy.animController.SetAnimation(EnemyAnimationStates.Ability);
                enemy.handItem.TargetAbility(enemy.handItem);
            }
            else
            {
                enemy.animController.SetAnimation(EnemyAnimationStates.Attacking);
            }
        }
        
        // Update logic 5 times a seconds (or every 200 millisec) to avoid eating cpu
        else if (target == null || target.locationStatus != enemy.locationStatus)
        {
            return EntityState.Idle;
        }
        else
        {
            if (updateTimer > 0.2f)
            {
                updateTimer = 0f;
                
                // Inside autoAttackRange the agent stops and idles; outside it resumes walking.
                // E.g. with autoAttackRange 2, a distance of 1.5 stops the enemy and a distance of
                // 3 keeps it walking.
                float dist = Vector3.Distance(enemy.transform.position, target.transform.position);
                if (dist <= enemy.handItem.autoAttackRange)
                {
                    isWithinRange = true;
                    enemy.navMeshController.StopAgent();
                    enemy.animController.SetAnimation(EnemyAnimationStates.Idle);
                }
                else
                {
                    isWithinRange = false;
                    enemy.navMeshController.StartAgent();
                    enemy.animController.SetAnimation(EnemyAnimationStates.Walking);
                }
            }
            // attackTimer grows only while it is below attackSpeed; e.g. with attackSpeed 1.5 at
            // 60 fps, about 90 frames pass before isTimeOK is set.
            if (attackTimer >= enemy.handItem.attackSpeed)
            {
                isTimeOK = true;
            }
            else
            {
                isTimeOK = false;
                attackTimer += Time.deltaTime;
            }
        }

        // None keeps the enemy in combat for the next call.
        return EntityState.None;
    }

    public override void Exit(Enemy enemy)
    {
    }
}
