/*
 * Task whose state queue walks the agent to an entrance of its home sleep station, then checks it
 * in there with a duration of 100000.
 */
using UnityEngine;

[CreateAssetMenu]
public class AgentSleepTask : AgentTask.Task
{
    public override TaskState CreateState(AgentBehaviour agent)
    {
        return this.DefaultCreateState<AgentSleepTaskState>(agent);
    }


    public class AgentSleepTaskState : TaskQueue
    {
        public override void Create()
        {
            var home = agent.home;
            states.Add(new MoveToState(agent, home.EnteranceLocation));
            states.Add(new StationCheckinState(agent, home, 100000));
        }
    }
}
