/*
 * Keeps a settler idle and watches for enemies, switching it to combat when the closest one comes
 * near.
 */
using UnityEngine;

public class State_Settler_Idle : State<Settler>
{
    public void Initialize(Settler settler)
    {
        settler.animController.SetAnimation(SettlerAnimationStates.Idle);
    }

    public override EntityState Update(Settler settler)
    {
        //Check for nearby enemies
        Entity enemy = EntityManager.instance.GetClosestEntity(EntityType.Enemy, settler.transform.position);

        if (enemy != null)
        {
            float distance = Vector3.Distance(enemy.transform.position, settler.transform.position);

            // An enemy must be strictly under 9 units away, so one at exactly 9 is ignored; the
            // combat state is initialized with that enemy before Combat is returned.
            if (distance < 9f)
            {
                settler.state_combat.Initialize(settler, enemy);
                return EntityState.Combat;
            }
        }

        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {

    }
}
