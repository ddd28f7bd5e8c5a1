/*
 * Holds agents inside a church: CheckIn hides an agent, halts its navigation, freezes its diseases
 * and returns a slot index that CheckOut later uses to restore it and usually cure it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AgentChurchStation : AgentStation
{
    [SerializeField]
    private AudioSource source;

    [ShowInInspector]
    private int cureCounter;

    [SerializeField]
    private int cureInterval = 2;

    [SerializeField]
    private int timeUntilIncrement = 180;

    private List<AgentBehaviour> slots = new List<AgentBehaviour>(50);

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    private void Start()
    {
        GameController.Current.onGameStart.AddListener(() => {
            StartCoroutine(ChurchStrength());
            });
    }

    private IEnumerator ChurchStrength()
    {
        while (true)
        {
            yield return new WaitForSeconds(timeUntilIncrement);
            // Each raise lets one more infected agent be cured before one leaves sick.
            cureInterval++;
        }
    }

    public override int CheckIn(AgentBehaviour agent)
    {
        agent.navAgent.enabled = false;
        agent.DisableRendering();
        agent.freezeDiseases = true;
        // Reuse the first slot freed by CheckOut; the list grows only when none is free.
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
        AgentBehaviour agent = slots[index];
        agent.navAgent.enabled = true;
        agent.EnableRendering();
        agent.freezeDiseases = false;
        if (agent.DiseaseIdMask != 0)
        {
            cureCounter += 1;

            // With cureInterval 2, the first infected agent reaches count 1 and is cured; the
            // second reaches 2, resets the count and leaves uncured.
            if (cureCounter >= cureInterval)
            {
                cureCounter = 0;
            }
            else
            {
                agent.Cure();
                if (source != null && source.clip != null)
                {
                    source.Play();
                }
            }
        }
        // Freed slots are handed out again by CheckIn.
        slots[index] = null;
    }
}
