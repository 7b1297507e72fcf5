/*
 * Moves an object with its NavMeshAgent toward a stored Destination and plays walking audio while
 * it moves. A SetDestination overload stores the target and range, then calls StartAgent. Each
 * frame, Update checks ReachedDestination and, when stopOnTargetReach is set, calls StopAgent,
 * which halts and disables the agent, so Update does nothing until the next start. State classes
 * also call ReachedDestination, StartAgent and StopAgent directly.
 */
using UnityEngine;

public class NavMeshController : MonoBehaviour
{
    private NavMeshAgent agent;
    private Destination destination;
    public bool isStopped = true;
    private bool stopOnTargetReach;

    private WalkingAudio walkingAudio;
    /// <summary>
    /// Keeps StartAgent from restarting the walking sound when it is called again while already
    /// moving.
    /// </summary>
    private bool audioPlaying;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        walkingAudio = GetComponentInChildren<WalkingAudio>();
        
    }
    private void Update()
    {
        if (!agent.enabled)
            return;

        if (stopOnTargetReach && ReachedDestination())
        {
            StopAgent();
        }

    }

    public void SetDestination(Vector3 position, float targetRange, bool stopOnTargetReach = true)
    {
        destination = new Destination(position, targetRange);
        agent.autoRepath = true;
        this.stopOnTargetReach = stopOnTargetReach;
        StartAgent();
    }
    public void SetDestination(Transform position, float targetRange, bool stopOnTargetReach = true)
    {
        destination = new Destination(position, targetRange);
        agent.autoRepath = true;
        this.stopOnTargetReach = stopOnTargetReach;
        StartAgent();
    }
    public void SetDestination(Collider collider, float targetRange, bool stopOnTargetReach = true)
    {
        // The closest point on the collider's bounds is taken once, from the agent's position at
        // this call, so the target stays fixed if the collider later moves.
        destination = new Destination(collider.ClosestPointOnBounds(agent.transform.position), targetRange);
        agent.autoRepath = true;
        this.stopOnTargetReach = stopOnTargetReach;
        StartAgent();
    }

    public void SetSpeed(float speed)
    {
        if (agent != null)
            agent.speed = speed;
    }
    public float GetSpeed()
    {
        return agent.speed;
    }

    public bool ReachedDestination()
    {
        Vector3 desPosition = destination.Position;
        Vector3 agentPosition = agent.transform.position;
        // Copying the destination height makes the check horizontal only: with range 1, an agent
        // 1.05 units away on the ground plane counts as arrived (1.05 ≤ 1.1) whatever its height.
        agentPosition.y = desPosition.y;

        float dist = Vector3.Distance(desPosition, agentPosition);
        if (dist <= destination.TargetRange() + 0.1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void StartAgent()
    {
        isStopped = false;
        if (walkingAudio != null && !audioPlaying)
        {
            audioPlaying = true;
            walkingAudio.StartAudio();
        }
        // The agent is enabled before the path is issued; isActiveAndEnabled is also false when
        // the GameObject is inactive, and then no path is set.
        agent.enabled = true;
        if (agent.isActiveAndEnabled)
        {
            agent.SetDestination(destination.Position);
            agent.Resume();
        }
    }

    public void StopAgent()
    {
        isStopped = true;
        if (walkingAudio != null)
        {
            audioPlaying = false;
            walkingAudio.StopAudio();
        }
        if (agent.isActiveAndEnabled)
            agent.Stop();
        if (agent.enabled)
            agent.enabled = false;
    }

    public bool IsAgentActive()
    {
        return agent.isActiveAndEnabled;
    }
}
