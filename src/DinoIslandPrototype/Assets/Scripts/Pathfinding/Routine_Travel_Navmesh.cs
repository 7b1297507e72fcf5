/*
 * Drives an entity's NavMeshAgent to a point or transform as a Routine. SetDestination stores the
 * target and range and marks the routine Running, Reset enables the agent and issues the path, and
 * OnUpdate follows it each frame until within range, then stops the agent and calls Succeed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Routine_Travel_Navmesh : Routine
{
    Entity entity;
    NavMeshAgent navMeshAgent;
    Vector3[] path;
    Destination destination;
    int targetIndex;

    float distanceToWaypoint;
    float waypointRange = 0.2f;
    float targetRange = 1;
    float rotationSpeed = 10;
    float rotationAcceleration = 1;

    public Routine_Travel_Navmesh(Entity entity)
    {
        this.entity = entity;
        navMeshAgent = entity.GetComponent<NavMeshAgent>();
        // The agent starts disabled so the entity does not move until Reset is called.
        navMeshAgent.enabled = false;
        navMeshAgent.autoRepath = true;
    }

    public override void Reset()
    {
        navMeshAgent.enabled = true;
        navMeshAgent.updatePosition = true;
        navMeshAgent.Resume();
        // Reads destination, so SetDestination must have been called first; the routine state is
        // not changed here.
        navMeshAgent.SetDestination(destination.Position);
        rotationSpeed = 10;
    }

    protected override void OnUpdate()
    {
        if (navMeshAgent.enabled)
        {
            UpdateSpeed();
            navMeshAgent.SetDestination(destination.Position);
            float distance = Vector3.Distance(destination.Position, navMeshAgent.transform.position);
            // This is a full 3D distance: with the default range 0.5, success comes within 0.6
            // units.
            if (distance <= targetRange + 0.1f)
            {
                StopNavigation();
                Succeed();
            }
        }
        
    }



    public void SetDestination(Transform transform, float range = 0.5f)
    {
        SetRange(range);
        state = RoutineState.Running;

        destination = new Destination(transform);
    }

    public void SetDestination(Vector3 destination, float range = 0.5f, List<Node> unwalkableExceptions = null)
    {
        SetRange(range);
        state = RoutineState.Running;
        this.destination = new Destination(destination);
    }

    private void SetRange(float range)
    {
        targetRange = range;
        // The agent's stopping distance matches the success range, so it halts where OnUpdate will
        // accept arrival.
        navMeshAgent.stoppingDistance = range;
    }

    private void StopNavigation()
    {
        navMeshAgent.Stop();
        navMeshAgent.enabled = false;
    }
    
    public void UpdateSpeed()
    {

    }

    public void Pause()
    {
        navMeshAgent.enabled = false;
    }
    public void Resume()
    {
        navMeshAgent.enabled = true;
    }
}
