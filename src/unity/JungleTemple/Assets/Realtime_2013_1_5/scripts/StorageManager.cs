/*
 * Keeps a list of BaseStorage objects and answers questions across all of them: total stock of a
 * resource type, the storage nearest a point, and where the first one is. AddStorage and
 * RemoveResource end by refreshing foodPiles, so stock changes made here show up there. One scene
 * instance is reached through the cached static instance property.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageManager : MonoBehaviour
{
    public Storage reservedStorage;
    public List<BaseStorage> storages = new List<BaseStorage>();

    private static StorageManager theInstance;
    /// <summary>
    /// On first access this finds the manager in the scene and caches it. If there is none, it logs
    /// an error and returns null, so callers must handle null.
    /// </summary>
    public static StorageManager instance
    {
        get
        {
            if (theInstance == null)
            {
                theInstance = FindObjectOfType<StorageManager>();

                if (theInstance == null)
                {
                    Debug.LogError("Fatal error: No Storage manager but a script is trying ot reach it.");
                }
            }

            return theInstance;
        }
    }

    // Use this for initialization
    void Start()
    {
        reservedStorage = GetComponent<Storage>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddStorage(BaseStorage storage)
    {
        storages.Add(storage);
        storage.foodPiles.UpdateStockPiles();
    }

    public int GetTotalResourceAmount(ResourceType resourceType)
    {
        int resourceAmount = 0;
        foreach (BaseStorage storage in storages)
        {
            foreach (ResourceItem item in storage.items)
            {
                if (item.type == resourceType)
                {
                    resourceAmount += item.amount;
                }
            }
        }
        return resourceAmount;
    }

    /// <summary>
    /// A linear scan for the storage nearest worldPosition. It returns null when the list is empty,
    /// and on equal distances it keeps the earlier storage because the comparison is strict.
    /// </summary>
    public Storage GetClosestBaseStorage(Vector3 worldPosition)
    {
        float closestDistance = float.MaxValue;
        Storage closestStorage = null;

        foreach (Storage storage in storages)
        {
            var dist = Vector3.Distance(worldPosition, storage.transform.position);

            if (dist < closestDistance)
            {
                closestStorage = storage;
                closestDistance = dist;
            }
        }
        
        return closestStorage;
    }

    public Vector3 GetStoragePosition()
    {
        if(storages[0] == null)
        {
            Debug.LogError("No base storage");
        }
        return storages[0].transform.position;
    }

    /// <summary>
    /// Takes amount units from storages in list order, drawing on at most the first matching item
    /// of each storage. Example: asking for 10 with 4 in the first storage and 8 in the second
    /// removes the first item entirely, then leaves 2 in the second. If less than amount exists,
    /// all matching stock found is taken and nothing reports the shortfall.
    /// </summary>
    public void RemoveResource(ResourceType type, int amount)
    {
        int amountRemoved = 0;
        for (int i = 0; i < storages.Count; i++)
        {
            if (amountRemoved == amount)
                break;

            for (int j = 0; j < storages[i].items.Count; j++)
            {
                ResourceItem item = storages[i].items[j];
                if (item.type == type)
                {
                    int remaining = amount - amountRemoved;
                    if(item.amount >= remaining)
                    {
                        amountRemoved = amount;
                        item.amount -= remaining;
                        break;
                    }
                    else
                    {
                        amountRemoved += item.amount;
                        storages[i].RemoveResource(item.type);
                        break;
                    }
                }
            }
        }

        foreach (BaseStorage storage in storages)
            storage.foodPiles.UpdateStockPiles();
    }
}
