/*
 * Base for places agents walk to and stay at. Subclasses implement CheckIn, which returns a slot
 * index, and CheckOut, which takes that index. Stations register with StationStore while enabled,
 * can hold one disease id, and provide a random entrance snapped to the NavMesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Class representing a location where agents can stay for a set amount of time
/// </summary>
public abstract class AgentStation : MonoBehaviour
{
    public bool infectable;
    [SerializeField]
    protected Transform enterancePoint;
    [SerializeField]
    protected Transform[] additionalEnterancePoints;
    [SerializeField]
    string id;
    public string Id { get { return id; } }
    public Vector3 EnteranceLocation
    {
        get
        {
            // Picks evenly among the main and extra entrances: with 2 extra entrances the choice
            // is 0, 1 or 2. Each read can return a different point.
            var choice = Random.Range(0, additionalEnterancePoints.Length+1);
            Transform ep = null;
            if(choice == 0)
            {
                ep = enterancePoint;
            }
            else
            {
                ep = additionalEnterancePoints[choice-1];
            }
            NavMeshHit hit;
            // Snaps to the nearest NavMesh point within 3 units. Otherwise it uses the raw
            // position, or the world origin if the entrance transform is missing.
            if(NavMesh.SamplePosition(ep ? ep.position : Vector3.zero, out hit, 3, NavMesh.AllAreas))
            {
                return hit.position;
            }

            return ep ? ep.position : Vector3.zero;
        }
    }

    public abstract int CheckIn(AgentBehaviour agent);

    public abstract void CheckOut(int index);

    /// <summary>
    /// The disease ID of the disease stationed on this station.
    /// </summary>
    public int diseaseId = -1;

    public virtual void Infect(int diseaseId)
    {
        this.diseaseId = diseaseId;
    }

    protected virtual void OnEnable()
    {
        // StationStore lookups see only stations that are currently enabled.
        MonoSingleton<StationStore>.Instance.Add(this);
    }

    protected virtual void OnDisable()
    {
        MonoSingleton<StationStore>.Instance.Remove(this);
    }

    protected virtual void OnValidate()
    {
        if (enterancePoint == null)
        {
            enterancePoint = transform;
        }
    }

}
