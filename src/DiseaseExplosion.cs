/*
 * Lets the player click a sick agent, meaning one with a nonzero DiseaseIdMask, once ToggleActive
 * has armed the spell. That click sets off a chain of disease explosions. Update tints the hovered
 * sick agent, and a click starts Explode, disarms the spell and fires spellUsedEvents. Each
 * explosion kills its source, reports the dead fraction to the GameController, chains to the
 * nearest agents that share a disease bit, and afflicts everyone in range. Init must run first,
 * because Explode reads its ranges from the controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DiseaseExplosion : MonoBehaviour
{
    static DiseaseExplosion instance;
    static GameObject instanceObject;

    GameController gameController;

    List<AgentBehaviour> markedAgents = new List<AgentBehaviour>();
    List<Transform> hitAgents = new List<Transform>();
    LayerMask mask = -1;
    bool active;
    AgentBehaviour selectedAgent, hoveredAgent;

    public UnityEvent spellUsedEvents = new UnityEvent();

    /// <summary>
    /// Creates a host GameObject with this component the first time it is needed. A destroyed
    /// instance tests false in Unity, so it is replaced.
    /// </summary>
    public static DiseaseExplosion Instance
    {
        get
        {
            if (instance)
            {
                return instance;
            }
            else
            {
                instanceObject = new GameObject("DiseaseExplosionController");
                instance = instanceObject.AddComponent<DiseaseExplosion>();
                return instance;
            }
        }
    }

    public void Init(GameController gc)
    {
        this.gameController = gc;
    }

    IEnumerator Explode(AgentBehaviour source, float waitTime)
    {
        // An agent that is already marked has an explosion pending, so a second request for it
        // stops here.
        if (!markedAgents.Contains(source))
        {
            markedAgents.Add(source);
        }
        else
        {
            yield break;
        }

        yield return new WaitForSeconds(waitTime);

        // Two queries are made: the spread range picks chain targets and the infect range picks
        // agents to afflict. Both centre on the position taken before the source is killed.
        var spreadAgents = Physics.OverlapSphere(source.transform.position, gameController.diseaseExplosionRange, mask, QueryTriggerInteraction.Ignore);
        var infectAgents = Physics.OverlapSphere(source.transform.position, gameController.diseaseExplosionInfectRange, mask, QueryTriggerInteraction.Ignore);

        Debug.DrawRay(source.transform.position, Vector3.up * 100, Color.red, 3);

        var sourcePos = source.transform.position;
        source.Kill();

        // Counts every tracked agent and the inactive ones among them. For example, 3 inactive out
        // of 12 passes 0.25 to WinCheck.
        float total = MonoSingleton<AgentTracker>.Instance.GetEnumerator().Count();
        float dead = MonoSingleton<AgentTracker>.Instance.GetEnumerator().Count(a => !a.gameObject.activeSelf);
        gameController.WinCheck(dead / total);

        var nextAgents = spreadAgents
                    .ToList()
                    .Where(c => c.gameObject.activeSelf
                             && c.GetComponent<AgentBehaviour>()
                             && c.gameObject != source.gameObject
                             && !markedAgents.Contains(c.GetComponent<AgentBehaviour>()));

        List<AgentBehaviour> viableAgents = new List<AgentBehaviour>();

        foreach (var col in nextAgents)
        {
            var a = col.GetComponent<AgentBehaviour>();

            if (a.DiseaseIdMask == 0)
                continue;

            // Only agents that share at least one disease bit with the source carry the chain. For
            // example, masks 0b0110 and 0b0100 share a bit, but 0b0110 and 0b0001 do not.
            if ((a.DiseaseIdMask & source.DiseaseIdMask) != 0)
            {
                viableAgents.Add(a);
            }
        }

        // Picks the nearest remaining candidate up to two times, so each explosion starts at most
        // two more, each after its own half-second wait.
        int times = 0;
        while (times < 2 && viableAgents.Count > 0)
        {
            float distance = Mathf.Infinity;
            AgentBehaviour closest = null;
            for (int i = 0; i < viableAgents.Count; i++)
            {
                float dist = (viableAgents[i].transform.position - sourcePos).magnitude;
                if(dist < distance)
                {
                    distance = dist;
                    closest = viableAgents[i];
                }
            }

            StartCoroutine(Explode(closest, 0.5f));
            viableAgents.Remove(closest);

            times++;
        }

        var infectedAgents = infectAgents
                    .ToList()
                    .Where(c => c.gameObject.activeSelf
                             && c.GetComponent<AgentBehaviour>()
                             && c.gameObject != source.gameObject);

        foreach (var col in infectedAgents)
        {
            var a = col.GetComponent<AgentBehaviour>();

            // Passes the source's whole mask. Unlike the chain step, this also reaches marked
            // agents and healthy ones.
            a.Afflict(source.DiseaseIdMask);
        }

        // Unmarking only at the end keeps the agent from being queued again during the wait and
        // the spreading.
        markedAgents.Remove(source);
    }

    /// <summary>
    /// Stretches the loaded Cylinder between two points after a delay. It sits at their midpoint,
    /// is turned 90° about X so its Y axis follows dir, and its Y scale is half the distance.
    /// </summary>
    IEnumerator DrawLine(Vector3 from, Vector3 to, float delay, float duration)
    {
        yield return new WaitForSeconds(delay);

        var line = (GameObject)Resources.Load("Cylinder");

        var copy = GameObject.Instantiate(line);

        copy.transform.position = (from + to) / 2;

        Vector3 dir = to - from;
        copy.transform.rotation = Quaternion.LookRotation(dir);
        copy.transform.Rotate(90, 0, 0);

        copy.transform.localScale = new Vector3(0.3f, dir.magnitude / 2, 0.3f);

        GameObject.Destroy(copy, duration);
    }
    private void Update()
    {
        if (!active)
            return;

        RaycastHit hit;
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(r, out hit, 1000f, mask, QueryTriggerInteraction.Ignore))
        {
            var a = hit.collider.GetComponent<AgentBehaviour>();

            // Only sick agents can be hovered or selected; any other hit clears the hover.
            if(a && a.DiseaseIdMask != 0)
            {
                // Moving straight from one sick agent to another moves the hover colour.
                if (hoveredAgent != a)
                {
                    if (hoveredAgent)
                        OnAgentLeaveHover(hoveredAgent);
                    OnAgentHover(hoveredAgent = a);
                }

                if (Input.GetMouseButtonDown(0))
                {
                    selectedAgent = a;
                }
            }
            else if (hoveredAgent)
            {
                OnAgentLeaveHover(hoveredAgent);
                hoveredAgent = null;
            }
        }
        else if (hoveredAgent)
        {
            OnAgentLeaveHover(hoveredAgent);
            hoveredAgent = null;
        }

        if (!selectedAgent)
            return;

        StartCoroutine(Explode(selectedAgent, 0.5f));

        active = false;
        selectedAgent = null;

        spellUsedEvents.Invoke();
    }

    void OnAgentHover(AgentBehaviour agent)
    {
        agent.SetColor(Color.red);
    }
    void OnAgentLeaveHover(AgentBehaviour agent)
    {
        agent.SetColor(Color.white);
    }

    public void ToggleActive()
    {
        active = !active;
    }
}
