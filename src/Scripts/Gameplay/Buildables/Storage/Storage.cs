/*
 * Keeps a list of ResourceItem entries whose amounts sum to a weight, bounded by maxCapacity, with
 * an optional limit on distinct resource types. AddResource adds as much as fits and leaves the
 * rest in the caller's item, and GetResource takes up to a requested amount out as a new item.
 * TradeResources combines the two to move one type from one storage to another. It returns any
 * part the destination refuses to the source.
 */
using System.Collections.Generic;
using UnityEngine;

public class Storage : MonoBehaviour
{
    /// <summary>
    /// A negative value disables the limit, because AddResource only applies it when the value is 0
    /// or more.
    /// </summary>
    [Tooltip("How many different resources this storage can handle")]
    public int resourceTypeCount = -1;

    public int maxCapacity = 1000;
    public List<ResourceItem> items = new List<ResourceItem>();

    /// <summary>
    /// Add a resource to storage.
    /// </summary>
    /// <param name="item">Item to be added.</param>
    /// <returns>True if all added. Remaining resources are stored in argument item.</returns>
    public virtual bool AddResource(ResourceItem item)
    {
        // Example with maxCapacity 1000 holding 950 and an item of 80: total 1030 and extra 30, so
        // 50 is added, item.amount becomes 30, and the method returns false.
        int totalWeight = GetTotalWeight() + item.amount;
        int extraWeight = totalWeight - maxCapacity;

        bool tooHeavyToAdd = totalWeight > maxCapacity;

        int addAmount = item.amount;
        int amountTypes = GetResourceTypeCount();
        if (tooHeavyToAdd)
            addAmount = item.amount - extraWeight;

        ResourceItem resourceFound = null;
        foreach (ResourceItem i in items)
        {
            if (i.type == item.type)
            {
                resourceFound = i;
                break;
            }
        }

        // A new type is refused when the limit is reached, and the item is returned unchanged.
        if (resourceTypeCount >= 0 && resourceFound == null && amountTypes >= resourceTypeCount)
        {
            return false;
        }

        if (resourceFound != null)
            resourceFound.amount += addAmount;
        else if (addAmount > 0)
            items.Add(new ResourceItem(item.type, addAmount));

        if (!tooHeavyToAdd)
            item.amount = 0;
        else
            item.amount -= addAmount;

        return !tooHeavyToAdd;
    }

    public void ClearStorage()
    {
        items.Clear();
    }

    public void RemoveResource(ResourceType type)
    {
        foreach (ResourceItem item in items)
        {
            if (item.type == type)
            {
                items.Remove(item);
                break;
            }
        }
    }


    public void RemoveResource(ResourceType type, int amount)
    {
        foreach (ResourceItem item in items)
        {
            if (item.type == type)
            {
                item.amount -= amount;
                // Only the first entry of the type is reduced, and it is removed at 0 or below.
                // The break stops the loop right after Remove changes the list.
                if (item.amount <= 0)
                    items.Remove(item);
                break;
            }
        }
    }

    public void RemoveEmptyResources()
    {
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].amount == 0)
                items.RemoveAt(i);
        }
    }

    public bool IsFull()
    {
        return GetTotalWeight() >= maxCapacity;
    }

    public bool IsEmpty()
    {
        // Zero-amount entries are pruned first, so storage holding only empty entries counts as
        // empty.
        RemoveEmptyResources();
        return items.Count <= 0;
    }

    public int GetTotalResourceAmount(ResourceType resourceType)
    {
        int totalAmount = 0;
        foreach (ResourceItem item in items)
        {
            if (item.type == resourceType)
                totalAmount += item.amount;
        }
        return totalAmount;
    }

    public ResourceItem GetResource(ResourceType type, int amount)
    {
        foreach (ResourceItem item in items)
        {
            if (item.type == type)
            {
                int totalAmount = GetTotalResourceAmount(type);
                // Example: 30 stone held and 50 asked for gives a new item of 30 and removes the
                // stone entry. It returns null when the type is absent.
                if (totalAmount >= amount)
                {
                    RemoveResource(type, amount);
                    return new ResourceItem(type, amount);
                }
                else
                {
                    RemoveResource(type);
                    return new ResourceItem(type, totalAmount);
                }
            }
        }
        return null;
    }

    public void DestroyStorageCompletly()
    {
        Destroy(gameObject);
    }

    public bool TradeResources(Storage storageToLeaveIn, Storage storageToTakeFrom, ResourceItem resourceToTake, bool destroyStorageOnEmpty = false)
    {
        if (storageToLeaveIn == null || storageToTakeFrom == null || resourceToTake == null)
            return false;

        int totalAmount = storageToTakeFrom.GetTotalResourceAmount(resourceToTake.type);
        if (totalAmount <= 0)
            return false;

        ResourceItem resource = storageToTakeFrom.GetResource(resourceToTake.type, resourceToTake.amount);
        // On a partial add, resource.amount holds what did not fit, and only that goes back.
        // Example: the source holds 100 and the destination holds 990 of 1000, with 50 asked for.
        // The destination takes 10, 40 returns to the source, and the method returns false.
        if (resource != null && !storageToLeaveIn.AddResource(resource))
        {
            storageToTakeFrom.AddResource(resource);
            return false;
        }

        // The source is destroyed only when no amount of the traded type remains in it.
        if (destroyStorageOnEmpty)
        {
            totalAmount = storageToTakeFrom.GetTotalResourceAmount(resourceToTake.type);
            if (totalAmount <= 0)
                storageToTakeFrom.DestroyStorageCompletly();
        }

        if (resource != null)
        {
            return true;
        }
        return false;
    }

    public int GetTotalWeight()
    {
        int totalWeight = 0;
        foreach (ResourceItem item in items)
            totalWeight += item.amount;
        return totalWeight;
    }

    int GetResourceTypeCount()
    {
        List<ResourceType> types = new List<ResourceType>();
        foreach (ResourceItem item in items)
        {
            if (!types.Contains(item.type))
                types.Add(item.type);
        }
        return types.Count;
    }
}
