/*
 * Interval gives a random float between its serialized bounds. Farm uses it at startup to seed
 * every FarmPlant under it, handing each plant the shared seed and grown scales and its own random
 * growth time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Interval
{
    public float min;
    public float max;

    public float RandomWithin()
    {
        return Random.Range(min, max);
    }
}

public class Farm : MonoBehaviour
{
    public Interval growthTime;
    public Vector3 seedScale = Vector3.one / 4;
    public Vector3 grownScale = Vector3.one;
    public List<FarmPlant> plants = new List<FarmPlant>();

    private void Start()
    {
        plants = GetComponentsInChildren<FarmPlant>().ToList();
        foreach (var plant in plants)
        {
            plant.PlantSeed();
            plant.seedScale = seedScale;
            plant.grownScale = grownScale;
            plant.growthTime = growthTime.RandomWithin();
        }
    }
}
