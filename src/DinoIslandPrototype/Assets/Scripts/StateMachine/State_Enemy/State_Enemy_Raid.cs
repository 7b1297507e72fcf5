/*
 * Enemy state that walks to the nearest base storage, eats there, and then flees with food.
 * Initialize must run first: it picks the storage, enables the NavMeshAgent and starts the MoveTo
 * phase. Update checks for a settler target before anything else, so a valid settler always
 * switches the enemy to Combat ahead of raid progress. It returns Escape after one eat or once
 * base food falls below 1, and None otherwise.
 */
using UnityEngine;

public class State_Enemy_Raid : State<Enemy> 
{
    private enum RaidState
    {
        MoveTo,
        Eating,
        None
    }
    private RaidState raidState;

    private Storage baseStorage;
    private bool isWithinRange;

    private float eatTimer = 0f;

    
    public State_Enemy_Raid()
    {

    }
    public void Initialize(Enemy enemy)
    {
        eatTimer = 0;
        baseStorage = StorageManager.instance.GetClosestBaseStorage(enemy.transform.position);
        isWithinRange = false;
        enemy.GetComponent<NavMeshAgent>().enabled = true;
        enemy.navMeshController.SetDestination(baseStorage.GetComponent<BoxCollider>(), 1, true);
        enemy.animController.SetAnimation(EnemyAnimationStates.Walking);
        raidState = RaidState.MoveTo;
    }

    public override EntityState Update(Enemy enemy)
    {
        Settler settler = enemy.FindValidSettlerTarget();
        if (settler != null)
        {
            enemy.state_combat.Initialize(enemy, settler);
            return EntityState.Combat;
        }

        if(raidState == RaidState.Eating)
        {
            // Accumulates real time only while eating; with eatInterval 3 the theft happens about
            // 3 seconds after arrival.
            eatTimer += Time.deltaTime;
            if (eatTimer >= enemy.eatInterval)
            {
                eatTimer = 0;
                // Deactivating first makes the effect object go through enable again even if it is
                // still active from an earlier eat.
                enemy.eatEffect.SetActive(false);
                enemy.eatEffect.SetActive(true);
                
                AudioManager.PlayAudioSource(enemy.audioContainer.GetAudioSource(EnemySounds.EAT), 0.9f, 1.1f, true);
                // Each raid takes exactly 2 food, then ends with Escape.
                StorageManager.instance.RemoveResource(ResourceType.Food, 2);
                GUIManager.instance.RefreshBaseStorageStats();
                enemy.stolenFoodMesh.SetActive(true);
                GUI_NotificationManager.instance.AddStealingFoodNotification();
                return EntityState.Escape;
            }
        }
        else if (raidState == RaidState.MoveTo)
        {
            if (enemy.navMeshController.ReachedDestination())
            {
                enemy.animController.SetAnimation(EnemyAnimationStates.Eating);
                raidState = RaidState.Eating;
            }
        }

        // Runs in both phases, so the raid is abandoned as soon as total food is below 1, even
        // while the enemy is still walking.
        if (StorageManager.instance.GetTotalResourceAmount(ResourceType.Food) < 1)
        {
            return EntityState.Escape;
        }

        return EntityState.None;
    }

    public override void Exit(Enemy enemy)
    {
    }
}
