/*
 * Sends a settler walking to a storage and takes one item from it on arrival, returning Idle when
 * the trip is done or cannot go on.
 */
using UnityEngine;

public class State_Settler_Collect : State<Settler> 
{
    private Storage collectableStorage;

    public State_Settler_Collect()
    {

    }
    public void Initialize(Settler settler, Storage collectableStorage)
    {
        this.collectableStorage = collectableStorage;
        settler.navMeshController.SetDestination(collectableStorage.transform.position, 1, true);
        settler.animController.SetAnimation(SettlerAnimationStates.Walking);
    }

    public override EntityState Update(Settler settler)
    {
        // A missing settler storage, a missing target or an empty target ends the trip with Idle.
        if (settler.storage != null && collectableStorage != null && collectableStorage.items.Count > 0)
        {
            ResourceItem item = collectableStorage.items[0];
            // A settler carrying at least its maxCapacity in weight gives up before trading.
            if (settler.storage.GetTotalWeight() >= settler.storage.maxCapacity)
            {
                return EntityState.Idle;
            }
            else
            {
                if (settler.navMeshController.ReachedDestination())
                {
                    // Only items[0] is passed and Idle follows at once, so each trip ends after a
                    // single trade.
                    collectableStorage.TradeResources(settler.storage, collectableStorage, item, true);
                    return EntityState.Idle;
                }
            }
            return EntityState.None;
        }
        return EntityState.Idle;
    }

    public override void Exit(Settler settler)
    {
        
    }
}
