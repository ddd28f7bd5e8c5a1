/*
 * A task asset whose states walk the Pathnode graph under a scene object named after the chosen
 * Path value. CreateState reloads the node array from the scene before building each state, so
 * GetClosestNode and GetRandomNode see the current scene's nodes.
 */
using UnityEngine;
using AgentTask;

[CreateAssetMenu(menuName = "Agent/Task/Patroll")]
public class PatrollTask : Task
{

    [SerializeField]
    private Path m_Path;
    private Pathnode[] m_Nodes;

    [SerializeField]
    private float m_PatrollTime = 100f;
    public override TaskState CreateState(AgentBehaviour agent) 
    {
        m_Nodes = GameObject.Find(m_Path.ToString()).GetComponentsInChildren<Pathnode>();

        return DefaultCreateState<PatrollTaskState>(agent);
    }

    public Pathnode GetClosestNode(Transform agent)
    {
        // Compares squared distances, which keeps the same order as real distances without taking
        // square roots.
        Pathnode closest = m_Nodes[0];
        float distance = float.PositiveInfinity;

        for (int i = 0; i < m_Nodes.Length; i++)
        {
            var dist = (agent.position - m_Nodes[i].transform.position).sqrMagnitude;
            if (dist < distance)
            {
                closest = m_Nodes[i];
                distance = dist;
            }
        }
        return closest;
    }

    public Pathnode GetRandomNode()
    {
        return m_Nodes[Random.Range(0, m_Nodes.Length)];
    }

    public float PatrollTime { get => m_PatrollTime; }

    private enum Path
    {
        Forest,
        City
    }
}
