/*
 * Channels a heal: the healer plays its healing animation with its NavMeshAgent disabled, and once
 * its heal time has passed the target settler is healed once and Idle is returned.
 */
using UnityEngine;

public class State_Settler_Heal : State<Settler>
{
    private float timer;
    private float healTime;

    private int healAmount;
    private Settler damagedSettler;

    public void Initialize(Settler settler, Settler damagedSettler)
    {
        settler.animController.SetAnimation(SettlerAnimationStates.Healing);
        settler.gameObject.GetComponent<NavMeshAgent>().enabled = false;
        this.damagedSettler = damagedSettler;
        timer = 0f;
        healAmount = settler.healHealth;
        healTime = settler.healTimer;
    }

    public override EntityState Update(Settler settler)
    {
        timer += Time.deltaTime;


        // The comparison is strict, so with healTime 2 at 60 fps the heal lands on about the 121st
        // frame.
        if (timer > healTime)
        {
            damagedSettler.GetHealed(healAmount, true);
            return EntityState.Idle;
        }


        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        
    }
}
