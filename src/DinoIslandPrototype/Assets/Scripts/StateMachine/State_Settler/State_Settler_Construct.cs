/*
 * Settler state that walks to a building's construction-site collider and builds it each frame
 * until it is complete. Initialize records the current gear, stores the site and storage, and
 * starts the walk through SetState. When the nav controller reports arrival, Update switches to
 * Constructing, which shows the work hammer, and later arrival frames call Build with the frame
 * time. Exit restores the remembered gear and clears the references.
 */
using UnityEngine;

public class State_Settler_Construct : State<Settler> 
{
    private enum ConstructionState
    {
        MovingToConstructionSite,
        Constructing,
        None
    }
    private ConstructionState state;

    private Building constructionSite;
    private Storage baseStorage;
    private GearType beforeConstructGear;

    /// <summary>
    /// Kept so AnimationConstruct, which takes no parameters, can reach the settler when it is
    /// invoked.
    /// </summary>
    Settler settler;
    public State_Settler_Construct()
    {
    }
    public void Initialize(Settler _settler, Building constructionSite, Storage baseStorage)
    {
        settler = _settler;
        if(settler.handItem.type != GearType.WorkHammer) { beforeConstructGear = settler.handItem.type; }
        // Set to None first so SetState's same-state guard does not skip the walk setup when this
        // instance is reused.
        state = ConstructionState.None;
        this.constructionSite = constructionSite;
        this.baseStorage = baseStorage;
        SetState(settler, ConstructionState.MovingToConstructionSite);
    }

    public void AnimationConstruct()
    {
        if(settler.currentStateName == EntityState.Construct)
        {
            AudioManager.PlayAudioSource(settler.audioContainer.GetAudioSource(SettlerSounds.CONSTRUCTION_HIT), 0.8f, 1.2f, true);
        }
    }

    public override EntityState Update(Settler settler)
    {
        // Exit nulls both references, so an Update after Exit also ends here with Idle.
        if(constructionSite == null || baseStorage == null)
        {
            return EntityState.Idle;
        }

        if (settler.navMeshController.ReachedDestination())
        {
            if(state == ConstructionState.MovingToConstructionSite)
            {
                SetState(settler, ConstructionState.Constructing);
            }
            else
            {
                // Build receives the frame time, so progress scales with time spent building
                // rather than with the number of frames.
                constructionSite.Build(Time.deltaTime);
            }
        }

        if(constructionSite.IsComplete())
        {
            return EntityState.Idle;
        }
        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        state = ConstructionState.None;
        baseStorage = null;
        constructionSite = null;
        settler.gear.ShowGearItem(beforeConstructGear);
    }

    private void SetState(Settler settler, ConstructionState newState)
    {
        // Makes repeated calls with the current state do nothing, so animation and gear are only
        // set on an actual change.
        if (state == newState)
            return;

        
        state = newState;

        switch (newState)
        {
            case ConstructionState.Constructing:
                settler.animController.SetAnimation(SettlerAnimationStates.Gathering);
                beforeConstructGear = settler.handItem.type;
                settler.gear.ShowGearItem(GearType.WorkHammer);
                break;
            case ConstructionState.MovingToConstructionSite:
                settler.navMeshController.SetDestination(constructionSite.constructionSiteCollider, 1);
                settler.animController.SetAnimation(SettlerAnimationStates.Walking);
                break;
            default:
                break;
        }
    }


}
