using UnityEngine;

[RequireComponent(typeof(FoodPiles))]
public class BaseStorage : Storage
{
    public FoodPiles foodPiles;

    private void Awake()
    {
        foodPiles = GetComponent<FoodPiles>();
        StorageManager.instance.AddStorage(this);
    }

    /// <summary>
    /// Add a resource to storage.
    /// </summary>
    /// <param name="item">Item to be added.</param>
    /// <returns>True if all added. Remaining resources are stored in argument item.</returns>
    public override bool AddResource(ResourceItem item)
    {
        bool added = base.AddResource(item);
        foodPiles.UpdateStockPiles();
        return added;
    }
}
