/*
 * Holds a slot at a station while active: OnEnter checks in and starts the clock, OnLeave checks
 * out, and Update stays true until duration seconds pass.
 */
using UnityEngine;

public class StationCheckinState : TaskState
{
    AgentStation station;
    float duration;
    int index;
    float epoch;
    public StationCheckinState(AgentBehaviour agent, AgentStation station, float duration = 1000000f)
    {
        this.agent = agent;
        this.station = station;
        this.duration = duration;
    }
    public override void Create()
    {
        
    }

    public override void OnEnter()
    {
        index = station.CheckIn(agent);
        epoch = Time.time;
    }

    public override void OnLeave()
    {
        // Only a non-negative index returned by CheckIn is checked out.
        if (index >= 0)
            station.CheckOut(index);
    }

    public override bool Update()
    {
        return Time.time - epoch < duration;
    }
}
