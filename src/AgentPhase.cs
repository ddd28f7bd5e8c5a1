/*
 * Base for phase assets. Create clones an asset and binds it to one agent, which then drives the
 * copy through Enter with a duration, Update each frame, and Leave.
 */
using UnityEngine;

public abstract class AgentPhase : ScriptableObject
{
    protected AgentBehaviour agent { get; private set; }
    public static Phase Create<Phase>(Phase original, AgentBehaviour agent) where Phase : AgentPhase
    {
        var inst = Object.Instantiate(original);
        inst.agent = agent;
        return inst;
    }
    public AgentPhase Create(AgentBehaviour agent)
    {
        return Create(this, agent);
    }

    public abstract void Update();
    public abstract void Enter(float duration);
    public abstract void Leave();
}
