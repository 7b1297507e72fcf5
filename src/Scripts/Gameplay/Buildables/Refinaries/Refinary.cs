/*
 * Converts stored resources into another type. Setting Busy calls Enter or Exit only on a real
 * change, and these toggle the effects and loop audio. Refine accumulates frame time on each call
 * and, when enough input is in storage, consumes it and credits the output to the nearest base
 * storage.
 */
using UnityEngine;

public class Refinary : MonoBehaviour
{
    public RefineInfo refineInfo;

    public Collider interactionCollider;
    public Transform refinePoint;
    public GameObject activeEffects;

    public float refineTime;
    private float timeSpent;

    public SettlerAnimationStates animation;
    public AudioSource hitSound;
    public AudioSource refineLoopSound;

    protected bool busy = false;
    public bool Busy
    {
        get { return busy; }
        set
        {
            if (value != busy)
            {
                if (value)
                    Enter();
                else
                    Exit();
            }

            busy = value;
        }
    }

    protected virtual void Awake()
    {
    }

    public virtual void Enter()
    {
        if (activeEffects != null)
            activeEffects.SetActive(true);
        if (refineLoopSound)
            refineLoopSound.Play();
    }

    public virtual void Exit()
    {
        if (activeEffects != null)
            activeEffects.SetActive(false);

        if (refineLoopSound != null)
            refineLoopSound.Stop();
    }

    public virtual bool Refine()
    {
        if (CanRefine())
        {
            timeSpent += Time.deltaTime;
            // Leftover time is kept: with a refineTime of 2 and a timeSpent of 2.05, the resource
            // is refined once and 0.05 remains.
            if (timeSpent >= refineTime)
            {
                timeSpent -= refineTime;
                RefineResource();
                return true;
            }
        }
        return false;
    }

    public virtual bool CanRefine()
    {
        int amount = StorageManager.instance.GetTotalResourceAmount(refineInfo.refineType);
        return amount >= refineInfo.amountToRefine;
    }

    void RefineResource()
    {
        StorageManager.instance.RemoveResource(refineInfo.refineType, refineInfo.amountToRefine);


        for (int i = 0; i < refineInfo.amountToRecieve; i++)
        {
            // One item is spawned per unit received, delayed 0, 0.3 and 0.6 seconds for three
            // units, while the storage total is added in one step below.
            FlyingItemManager.instance.SpawnItem(refineInfo.resultType, transform.position, CanvasPosition.BaseStorage, i * 0.3f);
        }

        StorageManager.instance.GetClosestBaseStorage(transform.position).AddResource(new ResourceItem(refineInfo.resultType, refineInfo.amountToRecieve));
        GUIManager.instance.RefreshBaseStorageStats();
    }

    public void PlayHitSound()
    {
        if (hitSound != null)
            AudioManager.PlayAudioSource(hitSound, 0.7f, 1.3f, true);
    }
}
