/*
 * Each frame, unless the settler's storage is missing or full, pulls nearby collectable resources
 * toward a point one unit above this object. When a resource comes close enough, it plays a pickup
 * sound, spawns a flying inventory icon and trades that resource's first stored item into the
 * settler's storage. The search radius comes from a static copy set in Awake and OnValidate, so
 * every Magnet uses whichever value was written last.
 */
using UnityEngine;

public class Magnet : MonoBehaviour {
    public Storage settlerStorage;

    public float magnetRange = 2f;
    public float pickupRange = .5f;
    public float magnetStrength = 1f;

    private static float MAGNETRANGE;
    private LayerMask collectableMask;

    private bool active = false;

    private SettlerAudioContainer audioContainer;

    private void Awake() {
        // The layer index becomes a one-bit mask, so OverlapSphere only returns colliders on that
        // layer.
        collectableMask = 1 << LayerMask.NameToLayer("Collectable");

        // The audio container is searched for under the parent, so this object needs a parent
        // transform.
        audioContainer = transform.parent.GetComponentInChildren<SettlerAudioContainer>();

        MAGNETRANGE = magnetRange;
    }

    void Update() {
        if (settlerStorage == null || settlerStorage.IsFull()) { return; }

        Magnetize();
	}

    private void OnValidate() {
        MAGNETRANGE = magnetRange;
    }

    void OnDrawGizmos() {
    }

    void Magnetize() {
        //Activate if there is something to pick up
        Collider[] hits = Physics.OverlapSphere(transform.position, MAGNETRANGE, collectableMask);

        //Loop over the ones that got hit
        if (hits.Length > 0) {
            foreach (Collider hit in hits) {
                var resPhysics = hit.transform.GetComponent<ResourcePhysicsMovement>();

                //Only pick up resources that are on the ground
                if (resPhysics && resPhysics.canCollect) {
                    // The pull target is one unit above this object's pivot, and distances are
                    // measured from that point too.
                    Vector3 position = transform.position + Vector3.up;

                    Vector3 velocity = resPhysics.body.velocity;
                    // The resource's current velocity is kept and the offset to the target is
                    // added. For example, a still resource 2 units away along x gets (2,0,0),
                    // which is then scaled by magnetStrength.
                    velocity += position - hit.transform.position;
                    velocity *= magnetStrength;

                    float velocityCap = 5f;
                    // Each axis is clamped to plus or minus 5 on its own. A resource 8 units away
                    // along x, with magnetStrength 1, moves at 5 on that axis.
                    velocity.x = Mathf.Clamp(velocity.x, -velocityCap, velocityCap);
                    velocity.y = Mathf.Clamp(velocity.y, -velocityCap, velocityCap);
                    velocity.z = Mathf.Clamp(velocity.z, -velocityCap, velocityCap);

                    resPhysics.body.velocity = velocity;

                    //Distance to the Settler
                    float dist = Vector3.Distance(position, hit.transform.position);
                    if (dist <= pickupRange) {                        
                        var storage = hit.transform.GetComponent<Storage>();

                        if(storage.items.Count > 0) {
                            AudioSource source = null;

                            // Ore reuses the stone sound. Any other resource type gets no sound
                            // but is still traded.
                            switch (storage.items[0].type) {
                                case ResourceType.Stone:    source = audioContainer.GetAudioSource(SettlerSounds.PICKUP_STONE);     break;
                                case ResourceType.Wood:     source = audioContainer.GetAudioSource(SettlerSounds.PICKUP_WOOD);      break;
                                case ResourceType.Ore:      source = audioContainer.GetAudioSource(SettlerSounds.PICKUP_STONE);     break;
                                case ResourceType.Food:     source = audioContainer.GetAudioSource(SettlerSounds.PICKUP_TURNIP);    break;
                            }

                            if(source != null) {
                                AudioManager.PlayAudioSource(source, 0.7f, 1.3f, true);
                            }
                            
                            FlyingItemManager.instance.SpawnItem(storage.items[0].type, settlerStorage.transform.position, CanvasPosition.Inventory);
                            // Only items[0] is passed to TradeResources, and the sound and icon
                            // were chosen from that same first item.
                            storage.TradeResources(settlerStorage, storage, storage.items[0], true);
                        }
                    }
                }
            }
        }
    }
}
