/*
 * Takes agents out of the world while they sleep. Check-in stops navigation, hides the agent,
 * freezes its diseases and stores it in the first free slot. Check-out reverses all three, and
 * re-enabling rendering resumes disease particles for infected agents.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentSleepStation : AgentStation
{
    List<AgentBehaviour> slots = new List<AgentBehaviour>(50);

    public override int CheckIn(AgentBehaviour agent)
    {
        agent.navAgent.enabled = false;
        agent.DisableRendering();
        agent.freezeDiseases = true;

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
        agent.freezeDiseases = false;
        agent.EnableRendering();
        slots[index] = null;
    }

    [ContextMenu("Haxx")]
    void CheatyMcCheatFace()
    {
        var prefix = name.Split(' ')[0];
        var lPos = enterancePoint.localPosition;
        // The offset is divided by this station's scale and multiplied by each target's: x of 2 at
        // scale 2 becomes 1, and then 4 on a station with scale 4.
        lPos.x /= transform.localScale.x;
        lPos.y /= transform.localScale.y;
        lPos.z /= transform.localScale.z;
        foreach (var s in FindObjectsOfType<AgentSleepStation>())
        {
            if (s.name.StartsWith(prefix))
            {
                if(s.enterancePoint != null && s.enterancePoint != s.transform)
                {
                    DestroyImmediate(s.enterancePoint.gameObject);
                }

                var newPos = lPos;
                newPos.x *= s.transform.localScale.x;
                newPos.y *= s.transform.localScale.y;
                newPos.z *= s.transform.localScale.z;

                var go = new GameObject("Enterance");
                go.transform.SetParent(s.transform, false);
                go.transform.localPosition = newPos;
                go.transform.localScale = Vector3.one;
                s.enterancePoint = go.transform;
            }
        }
    }
}
