/*
 * Station that hides its agents. Check-in turns off the agent's navigation and renderer object,
 * stores it in the first free slot and returns that index; check-out with the index restores both
 * and frees the slot for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentHomeStation : AgentStation
{
    List<AgentBehaviour> slots = new List<AgentBehaviour>(50);

    public override int CheckIn(AgentBehaviour agent)
    {
        agent.navAgent.enabled = false;
        agent.agentRenderer.gameObject.SetActive(false);

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i] == null)
            {
                slots[i] = agent;
                return i;
            }
        }
        slots.Add(agent);
        return slots.Count - 1;
    }

    public override void CheckOut(int index)
    {
        var agent = slots[index];
        agent.navAgent.enabled = true;
        agent.agentRenderer.gameObject.SetActive(true);
        slots[index] = null;
    }
}
