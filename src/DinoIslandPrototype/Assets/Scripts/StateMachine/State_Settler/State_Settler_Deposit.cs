/*
 * Settler state that walks to the base storage and then moves every inventory item into it,
 * spawning one flying UI item and one sound per unit. Arrival also fires the tutorial deposit
 * event once across all instances, because the flag is static; RESETGAME clears it. Update returns
 * Idle after depositing, and None while walking or when the settler arrives with nothing to
 * deposit.
 */
using UnityEngine;

public class State_Settler_Deposit : State<Settler> 
{
    private Storage baseStorage;
    /// <summary>
    /// Static, so the tutorial event fires for the first deposit by any settler, not once per
    /// settler.
    /// </summary>
    private static bool depositEventSent = false;
    public State_Settler_Deposit()
    {
        
    }

    public void RESETGAME()
    {
        depositEventSent = false;
    }

    public void Initialize(Settler settler, Storage baseStorage)
    {
        this.baseStorage = baseStorage;
        settler.navMeshController.SetDestination(baseStorage.GetComponent<Collider>(), 0.5f, true);
        settler.animController.SetAnimation(SettlerAnimationStates.Walking);
    }
    public override EntityState Update(Settler settler)
    {
        if (settler.navMeshController.ReachedDestination())
        {
            if (!depositEventSent)
            {
                depositEventSent = true;
                Object.FindObjectOfType<TutorialManager>().DepositEvent();
            }
            settler.animController.SetAnimation(SettlerAnimationStates.Idle);
            Storage inventoryStorage = settler.storage;
            if (inventoryStorage != null && baseStorage != null && inventoryStorage.items.Count > 0)
            {
                for (int i = 0; i < inventoryStorage.items.Count; i++)
                {
                    StaticAudioPlayer.ResetResourceUISound(); 
                    ResourceItem resItem = inventoryStorage.items[i];
                    if (resItem != null)
                    {
                        for (int x = 0; x < resItem.amount; x++)
                        {
                            // The x * 0.1 delay staggers the flying items; an amount of 3 spawns
                            // them at 0, 0.1 and 0.2 seconds.
                            FlyingItemManager.instance.SpawnItem(resItem.type, CanvasPosition.Inventory, CanvasPosition.BaseStorage, x * 0.1f);
                            StaticAudioPlayer.PlayResourceUISound(x * 0.1f);
                        }
                        // When the trade reports true, stepping i back makes the loop read the
                        // same slot again, so an item shifted into it by a removal is not skipped.
                        if (inventoryStorage.TradeResources(baseStorage, inventoryStorage, resItem, false))
                            i--;
                    }
                }
                GUIManager.instance.RefreshBaseStorageStats();
                return EntityState.Idle;
            }
        }
        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
    }
}
