using UnityEngine;

/// <summary>
/// Moves the agent to a fixed point on the NavMesh. Update returns false once it has arrived or can
/// no longer get closer.
/// </summary>
public class MoveToState : TaskState
{
    Vector3 destination;
    public MoveToState(AgentBehaviour agent, Vector3 point)
    {
        this.agent = agent;
        this.destination = point;
    }
    public override void Create()
    {

    }

    public override void OnEnter()
    {
        agent.navAgent.isStopped = false;
        agent.navAgent.SetDestination(destination);
    }

    public override void OnLeave()
    {
        // A disabled agent's NavMeshAgent rejects isStopped and ResetPath, so leave it untouched.
        if (!agent.isActiveAndEnabled)
            return;

        agent.navAgent.isStopped = true;
        agent.navAgent.ResetPath();
    }

    public override bool Update()
    {
        // Simple nav agent pending test from unity documentation.
        if (!agent.navAgent.pathPending)
        {
            if (agent.navAgent.remainingDistance <= agent.navAgent.stoppingDistance)
            {
                if (!agent.navAgent.hasPath || agent.navAgent.velocity.sqrMagnitude == 0f)
                {
                    return false;
                }
            }
        }

        // Keep going while we are further than one and a half agent radii from the destination.
        var dist = (agent.transform.position - destination).magnitude;

        if (dist > agent.navAgent.radius * 1.5f) return true;

        return false;
    }
}
