/*
 * Plays the settler's dead animation and disables its NavMeshAgent; Update always returns None, so
 * the settler remains in this state.
 */
using UnityEngine;

public class State_Settler_Dead : State<Settler> 
{
    public State_Settler_Dead()
    {
        
    }
    public void Initialize(Settler settler)
    {
        settler.animController.SetAnimation(SettlerAnimationStates.Dead);
        settler.gameObject.GetComponent<NavMeshAgent>().enabled = false;
    }

    public override EntityState Update(Settler settler)
    {
        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
    }
}
