/*
 * Builds its state when created: it takes a random station with the configured id from
 * StationStore, walks to one of its entrances and checks in for checkInDuration.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu]
public class AgentStationTask : AgentTask.Task
{
    [SerializeField]
    private string stationId;
    [SerializeField]
    private float checkInDuration = 1000000;
    public override TaskState CreateState(AgentBehaviour agent)
    {
        return this.DefaultCreateState<StationTaskState>(agent);
    }

    public class StationTaskState : TaskQueue
    {
        private AgentStation station;

        public override void Create()
        {
            // definition is cast back to this task type to read its serialized settings.
            station = MonoSingleton<StationStore>.Instance.GetRandom(((AgentStationTask)definition).stationId);

            states.Add(new MoveToState(agent, station.EnteranceLocation));
            states.Add(new StationCheckinState(agent, station, ((AgentStationTask)definition).checkInDuration));
        }
    }
}
