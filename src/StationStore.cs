/*
 * Groups registered stations by their Id so that agents can pick a random one of a kind.
 */
using System.Collections.Generic;
using System.Linq;

public class StationStore : MonoSingleton<StationStore>
{

    public readonly Dictionary<string, List<AgentStation>> stations = new Dictionary<string, List<AgentStation>>();

    public void Add(AgentStation station)
    {
        if (!stations.ContainsKey(station.Id))
        {
            stations.Add(station.Id, new List<AgentStation>());
        }

        stations[station.Id].Add(station);
    }

    public void Remove(AgentStation station)
    {
        List<AgentStation> stationsSet;
        if (!stations.TryGetValue(station.Id, out stationsSet))
            return;

        stationsSet.Remove(station);

        // Empty groups are dropped, so a key exists only while it has stations.
        if (stationsSet.Count == 0)
            stations.Remove(station.Id);
    }

    public AgentStation GetRandom(string id)
    {
        // At least one station with this id must be registered, because the dictionary indexer
        // throws otherwise.
        var stationsSet = stations[id];
        return stationsSet[UnityEngine.Random.Range(0, stationsSet.Count)];
    }
}
