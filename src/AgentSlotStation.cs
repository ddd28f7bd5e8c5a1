/*
 * Places agents on a fixed set of slot transforms, where they can play an animation while they
 * stay. Infect stores a disease and shows colored particles. CheckOut then passes that disease to
 * agents as they leave, and once enough are infected a timed coroutine clears the disease and
 * resets the counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implementation of AgentStation with a given amount of defined locations.
/// </summary>
/// <remarks>
/// A disease stationed here infects agents leaving it; after a given number of infections it clears itself after a given time.
/// </remarks>
public class AgentSlotStation : AgentStation
{
    [SerializeField]
    private float infectChance = 0.05f;
    [SerializeField]
    private int nInfectedUntilStartingSelfDestruct = 10;
    [SerializeField]
    private float selfDestructTime = 900;

    public float SelfDestructTime { get { return selfDestructTime; } }
    public bool IsSelfDestructing { get { return selfDestructing; } }
    /// <summary>
    /// Counts down from selfDestructTime in Time.time seconds. The value only means something while
    /// IsSelfDestructing, because destructStartTime is set when the countdown begins.
    /// </summary>
    public float SelfDestructTimeLeft { get { return selfDestructTime - (Time.time - destructStartTime); } }

    [SerializeField]
    private string animationName;

    [ShowInInspector]
    bool hasPatientZero;

    [ShowInInspector]
    int nInfected;

    [ShowInInspector]
    bool selfDestructing;
    float destructStartTime;

    [SerializeField]
    private ParticleSystem infectedParticle;

    [SerializeField]
    Transform[] slots;

    AgentBehaviour[] occupants;

    protected virtual void Awake()
    {
        // occupants runs parallel to slots, so slot i holds at most one agent.
        occupants = new AgentBehaviour[slots.Length];
    }

    public override void Infect(int diseaseId)
    {
        base.Infect(diseaseId);

        if (infectedParticle != null)
        {
            var m = infectedParticle.main;
            var col = m.startColor;
            // A single disease id becomes a one-bit mask for the color lookup; id 2 gives mask 4.
            col.color = DiseaseManager.Instance.GetDiseaseColor(1 << diseaseId);
            m.startColor = col;
            infectedParticle.Play();
        }
    }

    public override int CheckIn(AgentBehaviour agent)
    {
        for (int i = 0; i < occupants.Length; i++)
        {
            if (occupants[i] == null)
            {
                occupants[i] = agent;
                agent.navAgent.enabled = false;
                agent.transform.position = slots[i].position;
                agent.transform.rotation = slots[i].rotation;
                if (!string.IsNullOrEmpty(animationName))
                {
                    agent.GetComponentInChildren<Animator>().SetBool(animationName, true); 
                }
                return i;
            }
        }

        // Returns -1 when every slot is taken, so callers must check it before using the index.
        return -1;
    }
    public override void CheckOut(int index)
    {
        var agent = occupants[index];
        occupants[index] = null;
        agent.transform.position = EnteranceLocation;
        agent.navAgent.enabled = true;
        if(!string.IsNullOrEmpty(animationName))
        {
            agent.GetComponentInChildren<Animator>().SetBool(animationName, false);
        }
        //when an agent checks out, this could cause an infection with the stationed disease.
        if (diseaseId > -1)
        {
            // The first agent to leave after a disease is stationed is always infected. Later
            // agents are infected with probability infectChance, 5% by default.
            if (!hasPatientZero || UnityEngine.Random.Range(0f, 1f) < infectChance)
            {
                hasPatientZero = true;
                agent.Afflict(1 << diseaseId);
                if (!selfDestructing)
                {
                    // Infections count only until the countdown starts; with the default of 10,
                    // the tenth infection starts it.
                    if(++nInfected >= nInfectedUntilStartingSelfDestruct)
                    {
                        selfDestructing = true;
                        StartCoroutine(SelfDestruct());
                    }
                }
            }
        }
    }
    IEnumerator SelfDestruct()
    {
        destructStartTime = Time.time;
        while(Time.time - destructStartTime < selfDestructTime)
        {
            yield return null;
        }

        // Clearing patient zero and setting diseaseId to -1 stops CheckOut infecting anyone until
        // Infect is called again.
        selfDestructing = false;
        nInfected = 0;
        hasPatientZero = false;
        diseaseId = -1;
        if (infectedParticle != null)
            infectedParticle.Stop();
    }

    private void OnDrawGizmos()
    {
        foreach(var t in slots)
        {
            Gizmos.DrawRay(t.position, t.forward);
        }
    }
}
