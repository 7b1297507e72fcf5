/*
 * Moves an entity along a path of world points from Pathfinding.RequestPath, toward either a fixed
 * point or a moving Transform held in Destination. SetDestination stores the goal, marks the
 * routine Running and requests the first path. OnUpdate then turns the entity toward the current
 * waypoint with LookAt and steps it forward at its speed each frame. A Transform goal is re-pathed
 * on every update, which also restarts the waypoint index at zero. The routine calls Succeed near
 * the final point or after passing the last waypoint, and Fail when there is no path or no goal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Destination
{
    Transform destination;
    Vector3 subDestination;
    float targetRange;
    public Destination(Vector3 destination, float targetRange = 0)
    {
        subDestination = destination;
        this.targetRange = targetRange;
    }

    public Destination(Transform destination, float targetRange = 0)
    {
        this.destination = destination;
        this.targetRange = targetRange;
    }

    public float TargetRange()
    {
        return targetRange;
    }

    public bool HasTransform()
    {
        return destination != null;
    }

    /// <summary>
    /// Follows the Transform while one is set, so a moving goal is re-read on every access;
    /// otherwise it returns the fixed point given to the Vector3 constructor.
    /// </summary>
    public Vector3 Position
    {
        get {
            if (destination == null)
            {
                return subDestination;
            }
            else
            {
                return destination.position;
            }
        }
    }
}

public class Routine_Travel : Routine
{
    Entity entity;

    
    Vector3[] path;
    Destination destination;
    /// <summary>
    /// Index into path of the waypoint currently steered toward; UpdatePath sets it back to 0
    /// whenever it replaces the path.
    /// </summary>
    int targetIndex;

    /// <summary>
    /// Distance to the current waypoint, measured at the moment it became current; used as the
    /// divisor for the lerp ratio in OnUpdate.
    /// </summary>
    float distanceToWaypoint;
    float waypointRange = 0.2f;
    float targetRange = 1;    
    float rotationSpeed = 10;
    float rotationAcceleration = 1;

    public Routine_Travel(Entity entity)
    {
        this.entity = entity;
    }

    public override void Reset()
    {
        base.Reset();
        targetIndex = 0;
        rotationSpeed = 10;
    }

    /// <summary>
    /// SetDestination must run before the first update, because destination is dereferenced here
    /// without a null check.
    /// </summary>
    protected override void OnUpdate()
    {
        if(destination.HasTransform())
        {
            UpdatePath();
        }
        if(path == null)
        {
            Fail();
            return;
        }
        if(targetIndex > path.Length-1)
        {
            Fail();
            return;
        }

        // Uses the full 3D distance to the last path point, so with targetRange 1 an entity 0.8
        // units from the end succeeds even if waypoints remain.
        float distance = (entity.transform.position - path[path.Length - 1]).magnitude;
        if (distance <= targetRange)
        {
            Succeed();
            return;
        }

        Vector3 target = path[targetIndex];
        // Flattens the waypoint to the entity's height so a height difference cannot keep a
        // waypoint from counting as reached.
        target.y = entity.transform.position.y;
        float distanceToTarget = (entity.transform.position - target).magnitude;
        if (distanceToTarget < waypointRange)
        {
            
            // Advances once per frame at most; stepping past the last index means the path is
            // finished.
            targetIndex++;
            if(targetIndex >= path.Length)
            {
                Succeed();
                return;
            }
            target = path[targetIndex];
            distanceToWaypoint = (entity.transform.position - target).magnitude;
            rotationAcceleration = 1;
        }
        float ratio = (entity.transform.position - target).magnitude / distanceToWaypoint;
        Vector3 targetRotation;
        if (targetIndex >= path.Length)
        {
            targetRotation = path[targetIndex + 1];
        }
        else
        {
            targetRotation = target;
        }
        // The guards above keep targetIndex below path.Length, so targetRotation equals target
        // here and the Lerp returns target for any ratio.
        Vector3 rotationTarget = Vector3.Lerp(target, targetRotation, ratio);
        
        entity.transform.LookAt(rotationTarget, Vector3.up);

        // Movement is along the facing set by LookAt, scaled by deltaTime so speed is in units per
        // second.
        entity.transform.position += entity.transform.forward * entity.GetSpeed() * Time.deltaTime;
    }

    public void SetWaypointRange(float limit)
    {
        waypointRange = limit;
    }
    /// <summary>
    /// range is stored on the routine for the success check in OnUpdate; setting the state to
    /// Running re-arms a routine that has already finished.
    /// </summary>
    public void SetDestination(Transform transform, float range = 0, List<Node> unwalkableExceptions = null)
    {
        targetRange = range;
        state = RoutineState.Running;
        destination = new Destination(transform, 0f);
        UpdatePath(unwalkableExceptions);
    }

    public void SetDestination(Vector3 destination, float range = 0, List<Node> unwalkableExceptions = null)
    {
        targetRange = range;
        state = RoutineState.Running;
        this.destination = new Destination(destination);
        UpdatePath(unwalkableExceptions);
    }

    /// <summary>
    /// A null result fails the routine and leaves the previous path and index in place; a new path
    /// replaces both.
    /// </summary>
    private void UpdatePath(List<Node> unwalkableExceptions = null)
    {
        if (HaveDestination())
        {
            Vector3[] newPath = Pathfinding.RequestPath(entity.transform.position, destination.Position, unwalkableExceptions);
            if (newPath == null)
            {
                Fail();
                return;
            }
            targetIndex = 0;
            path = newPath;
            
        }
        else
        {
            Fail();
        }
    }

    private void UpdatePathObsolete()
    {
        if (HaveDestination())
        {
            Vector3[] newPath = Pathfinding.RequestPath(entity.transform.position, destination.Position);
           
            if (newPath == null)
            {
                return;
            }
            else if(newPath.Length == 0)
            {
                Node newDestination = FindNewDestination(destination.Position);
                if (newDestination != null)
                {
                    newPath = Pathfinding.RequestPath(entity.transform.position, newDestination.m_worldPosition);
                }
                else
                {
                    Debug.Log("Found no new destination");
                }
            }
            
            if (newPath == null)
            {
                Fail();
                return;
            }
            targetIndex = 0;
            path = newPath;
        }
        else
        {
            Fail();
        }
        
    }

    Node FindNewDestination(Vector3 originalPos)
    {
        Vector3 dir = originalPos - entity.transform.position;
        dir.Normalize();
        return Pathfinding.GetNewNode(originalPos, dir, 5);
    }

    bool HaveDestination()
    {
        return !(destination == null);
    }
}
