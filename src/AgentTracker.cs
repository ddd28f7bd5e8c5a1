using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Simply a helper class that tracks all instances of agents in the scene.
/// </summary>
public class AgentTracker : MonoSingleton<AgentTracker>
{
    /// <summary>
    /// Keyed by instance ID, so registering the same agent twice throws.
    /// </summary>
    readonly Dictionary<int, AgentBehaviour> agents = new Dictionary<int, AgentBehaviour>();

    public IEnumerable<AgentBehaviour> GetEnumerator()
    {
        return agents.Values.AsEnumerable();
    }

    public void Register(AgentBehaviour agent)
    {
        agents.Add(agent.GetInstanceID(), agent);
    }

    public void UnRegister(AgentBehaviour agent)
    {
        agents.Remove(agent.GetInstanceID());
    }
}
