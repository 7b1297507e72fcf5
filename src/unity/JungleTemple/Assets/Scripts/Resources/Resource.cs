/*
 * A harvestable node that loads its own Storage with one item of its resource type at Start. Each
 * Hit records a sound event and plays the node's audio. Every hitsRequired-th hit spawns a flying
 * item and takes one unit from the first stored item. The node is destroyed once that item reaches
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (Storage))]
public class Resource : MonoBehaviour
{
    #region Attributes
    [TooltipAttribute("How many hits it takes to spawn a flying resource item")]
    public int hitsRequired = 2;
    public bool requireTools = true;

    [HideInInspector]
    public AudioSource audioSource;

    public List<GameObject> itemPrefabs;

    public ResourceType typeOfResource;
    public int amountStored;
    [HideInInspector]
    public Storage storage;
    private int hits;
    #endregion

    #region Methods

    void Start()
    {
        storage = GetComponent<Storage>();
        // Storage is assigned and filled here, so GetItem returns null until Start has run.
        storage.AddResource(new ResourceItem(typeOfResource, amountStored));
        audioSource = GetComponent<AudioSource>();
    }

    #region Resource item handling
    /// <summary>
    /// Gets the first item in the storages items.
    /// </summary>
    /// <returns>ResourceItem</returns>
    public ResourceItem GetItem()
    {
        if (storage != null && storage.items != null && storage.items.Count > 0)
        {
            return storage.items[0];
        }
        return null;
    }
    #endregion

    #region Hitting
    public void Hit()
    {
        SoundLevelController.m_instance.AddSound(transform, typeOfResource);
        if(audioSource != null)
        {
            AudioManager.PlayAudioSource(audioSource, 0.7f, 1.4f, true);
        }
        hits++;
        // With hitsRequired 2, hit 1 returns and hit 2 spawns. hitsRequired must not be zero,
        // since the integer modulo would throw.
        if (hits % hitsRequired != 0)
        {
            return;
        }
        SpawnItems();
    }

    /// <summary>
    /// Spawns the items.
    /// </summary>
    /// <param name="count">How many to spawn</param>
    public void SpawnItems(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            // The int overload of Random.Range excludes its max, so every prefab index can come
            // up; an empty list fails here.
            var index = Random.Range(0, itemPrefabs.Count);
            GameObject item = itemPrefabs[index];

            Vector3 pos = transform.position + (Vector3.up * 1f);
            // Each item appears one unit above the node, keeps its prefab rotation, and gets an
            // extra random yaw of 0 to 359 degrees.
            Instantiate(item, pos, Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0) + item.transform.eulerAngles));
        }

        var gameStorageItem = GetItem();
        
        // Only one unit is taken per call, whatever count is.
        gameStorageItem.amount--;

        RemoveResource();
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Removes the resource from the storage if the amount is 0
    /// </summary>
    private void RemoveResource()
    {
        var item = GetItem();
        // The sound is played at the node's position before the node itself is destroyed.
        if (item.amount <= 0)
        {
            AudioManager.PlaySourceAtPoint(audioSource, transform.position, 1f, 1f);
            Destroy(gameObject);
        }
    }

    #endregion


    #endregion
}
