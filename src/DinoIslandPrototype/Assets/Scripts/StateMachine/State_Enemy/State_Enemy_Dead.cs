/*
 * Plays the enemy's death animation and disables its NavMeshAgent; Update always returns None, so
 * the enemy stays in this state.
 */
using UnityEngine;

public class State_Enemy_Dead : State<Enemy>
{
    public State_Enemy_Dead()
    {
        
    }
    public void Initialize(Enemy enemy)
    {
        enemy.animController.SetAnimation(EnemyAnimationStates.Die);
        enemy.gameObject.GetComponent<NavMeshAgent>().enabled = false;
    }

    public override EntityState Update(Enemy enemy)
    {

        return EntityState.None;
    }

    public override void Exit(Enemy enemy)
    {
        
    }
}
