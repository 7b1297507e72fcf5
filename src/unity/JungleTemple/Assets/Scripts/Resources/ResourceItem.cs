/*
 * Serializable pair of a resource type and how many units of it are held.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ResourceItem
{
    public ResourceType type;
    public int amount;

    public ResourceItem(ResourceType type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }
}
