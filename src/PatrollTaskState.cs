/*
 * Moves its agent from node to node along the patrol graph until the task's PatrollTime runs out.
 * It then returns false, so its owner can restart it with a fresh timer.
 */
using UnityEngine;

public class PatrollTaskState : TaskState
{
    Pathnode m_Current = null;
    Pathnode m_Previous = null;
    PatrollTask m_Task;

    float PatrollTimer = 0;

    public override void Create()
    {
        m_Task = (PatrollTask)definition;
        m_Current = m_Task.GetClosestNode(agent.transform);
        m_Previous = m_Current;

        agent.navAgent.SetDestination(m_Current.transform.position);
    }

    public override void OnEnter() 
    {
        agent.navAgent.isStopped = false;
        agent.navAgent.SetDestination(m_Current.transform.position);
    }
        
    public override void OnLeave() 
    {
        
    }

    public override bool Update() 
    {
        PatrollTimer += Time.deltaTime;

        if(PatrollTimer >= m_Task.PatrollTime)
        {
            PatrollTimer = 0;
            return false;
        }

        // Being within √1.5, about 1.22, times the stopping distance counts as arrival. The
        // current node then becomes previous so that GetNextNode avoids walking straight back.
        if ((agent.transform.position - m_Current.transform.position).sqrMagnitude < agent.navAgent.stoppingDistance * agent.navAgent.stoppingDistance * 1.5f)
        {
            var temp = m_Current.GetNextNode(m_Previous);
            m_Previous = m_Current;
            m_Current = temp;
            agent.navAgent.SetDestination(m_Current.transform.position);
        }

        return true;
    }
}
