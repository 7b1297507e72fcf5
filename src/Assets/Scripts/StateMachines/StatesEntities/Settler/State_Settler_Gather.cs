/*
 * Sends a settler to a resource, then on arrival faces it and plays the gathering animation, while
 * GatherResource applies each hit and its particles. Update clears canGather every frame and sets
 * it again only while the settler stands at a resource whose amount is positive, so GatherResource
 * does nothing outside those frames. When the resource becomes null, Update looks within 10 units
 * for the nearest resource of the same type and restarts through Initialize, or returns Idle if
 * none is found. Wood shows the axe, stone and ore show the pickaxe, and Exit puts back the
 * settler's hand item.
 */
using UnityEngine;

public class State_Settler_Gather : State<Settler>
{
    private Resource resource;
    private LayerMask resourceMask;
    private bool canGather;

    private int hitsToSpawnResource;
    private int hits;

    private ResourceType currentGatheringType;

    public void Initialize(Settler settler, Resource resource)
    {
        // Shifting 1 by the layer index makes a one-bit mask, so the overlap search sees only
        // colliders on the Resources layer.
        resourceMask = 1 << LayerMask.NameToLayer("Resources");

        this.resource = resource;
        canGather = false;
        // The type is kept apart from the resource so that a replacement of the same type can
        // still be searched for after this resource is gone.
        currentGatheringType = resource.typeOfResource;
        settler.navMeshController.SetDestination(resource.GetComponent<Collider>(), 1f, true);
        settler.animController.SetAnimation(SettlerAnimationStates.Walking);
        if (resource.typeOfResource == ResourceType.Wood)
        {
            settler.gear.ShowGearItem(GearType.Axe);
        }
        else
        {
            if (resource.typeOfResource == ResourceType.Stone || resource.typeOfResource == ResourceType.Ore)
            {
                settler.gear.ShowGearItem(GearType.PickAxe);
            }
        }
    }

    /// <summary>
    /// Acts only when the latest Update set canGather. Each call plays the matching particles and
    /// calls Hit once; other resource types still get the hit, but without particles.
    /// </summary>
    public void GatherResource(Settler settler)
    {
        if (!canGather)
        {
            return;
        }

        if (resource.typeOfResource == ResourceType.Wood)
        {
           settler.woodChopParticles.Play();
        }
        else
        {
            if (resource.typeOfResource == ResourceType.Stone || resource.typeOfResource == ResourceType.Ore)
            {
                settler.stoneChopParticles.Play();
            }
        }

        resource.Hit();
    }

    private Resource GetClosestResourceOfType(Vector3 worldPosition, ResourceType type)
    {
        // Searches a 10-unit sphere and skips colliders that lack a Resource or whose item type
        // differs. Asked for wood, with wood at 3 and 6 units and stone at 2, it returns the wood
        // at 3; it returns null if nothing matches.
        Collider[] resourcesNearby = Physics.OverlapSphere(worldPosition, 10f, resourceMask);

        if (resourcesNearby.Length <= 0)
        {
            return null;
        }

        float minDistance = float.MaxValue;
        Resource res = null;

        for (int i = 0; i < resourcesNearby.Length; i++)
        {
            Resource resource = resourcesNearby[i].GetComponent <Resource>();

            if (resource == null)
            {
                continue;
            }
            if (resource.GetItem().type != type)
            {
                continue;
            }

            float distance = Vector3.Distance(resource.transform.position, worldPosition);

            if (distance < minDistance)
            {
                minDistance = distance;
                res = resource;
            }
        }

        return res;
    }

    public override EntityState Update(Settler settler)
    {
        // Cleared first, so any frame that fails a check below leaves gathering disabled.
        canGather = false;

        if (settler.navMeshController.ReachedDestination())
        {
            if (resource != null)
            {
                ResourceItem item = resource.GetItem();
                if (item != null)
                {
                    // A resource with a null item or a zero amount is not gathered, yet Update
                    // keeps returning None while the settler stands there.
                    if (item.amount > 0)
                    {
                        settler.navMeshController.StopAgent();
         
                        settler.animController.SetAnimation(SettlerAnimationStates.Gathering);

                        canGather = true;

                        Vector3 lookDirection = resource.transform.position - settler.transform.position;
                        // Flattening y turns only the settler's heading toward the resource,
                        // without tilting it.
                        lookDirection.y = 0;

                        settler.transform.rotation = Quaternion.LookRotation(lookDirection);

                        if (resource.typeOfResource == ResourceType.Wood)
                        {
                            settler.gear.ShowGearItem(GearType.Axe);
                        }
                        else
                        {
                            if (resource.typeOfResource == ResourceType.Stone || resource.typeOfResource == ResourceType.Ore)
                            {
                                settler.gear.ShowGearItem(GearType.PickAxe);
                            }
                        }
                    }
                }
            }
            else
            {
                // Unity objects compare equal to null once destroyed, so a destroyed resource
                // lands here and starts the search for another one of the remembered type.
                Resource newResource = GetClosestResourceOfType(settler.transform.position, currentGatheringType);

                if (newResource != null)
                {
                    // Calling Initialize again re-paths to the new resource and resets the gear
                    // and the walking animation; this Update returns None, as it does while
                    // walking.
                    Initialize(settler, newResource);
                    return EntityState.None;
                }
                else
                {
                    return EntityState.Idle;
                }
            }
        }



        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        // Shows the gear for the type of the settler's hand item in place of the axe or pickaxe.
        settler.gear.ShowGearItem(settler.handItem.type);
        canGather = false;
    }

}
