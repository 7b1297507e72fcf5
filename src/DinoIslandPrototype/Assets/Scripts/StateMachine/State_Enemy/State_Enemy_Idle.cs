/*
 * Keeps an enemy idle until FindValidSettlerTarget returns a settler, then sets up the combat
 * state with that settler and switches to Combat.
 */
using UnityEngine;

public class State_Enemy_Idle : State<Enemy> 
{
    private LayerMask settlerMask;
    public State_Enemy_Idle()
    {
    }
    public void Initialize(Enemy enemy)
    {
        // Builds a one-bit mask for the Settler layer.
        settlerMask = 1 << LayerMask.NameToLayer("Settler");
        enemy.animController.SetAnimation(EnemyAnimationStates.Idle);
    }

    public override EntityState Update(Enemy enemy)
    {
        Settler settler = enemy.FindValidSettlerTarget();
        if (settler != null)
        {
            enemy.state_combat.Initialize(enemy, settler);
            
            return EntityState.Combat;
        }
        return EntityState.None;
        
    }

    public override void Exit(Enemy enemy)
    {
    }
}
