/*
 * Drives one villager agent through a daily cycle of phases and carries its disease state. Awake
 * clones each assigned phase asset for this agent and jitters its start time. OnEnable picks the
 * phase for the current time of day, and Start or a re-enable enters it. Update then moves to the
 * next phase as the time-of-day scalar passes each start, and forwards the frame to the active
 * phase. Diseases are a bit mask changed through Afflict and Cure, which also drive the particle
 * visuals, while a coroutine asks DiseaseManager to roll coughs and vomits; stations toggle
 * freezeDiseases, rendering and navigation during check-in.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class AgentBehaviour : MonoBehaviour
{
    /// <summary>
    /// When true, Afflict ignores new infections and the disease tick skips its rolls; sleep
    /// stations set it while an agent is checked in.
    /// </summary>
    public bool freezeDiseases;
    /// <summary>
    /// The sleep task walks to this station; Reset fills it with a random sleep station from the
    /// scene.
    /// </summary>
    public AgentSleepStation home;
    public GameObject DeathParticles;

    [Serializable]
    struct PhaseAssignment
    {
        [Range(0, 1)]
        public float startTime;
        public AgentPhase phase;

        [HideInInspector]
        public AgentPhase instance;
    }
    [SerializeField]
    private PhaseAssignment[] phases = new[] { new PhaseAssignment { startTime = 0.2f }, new PhaseAssignment { startTime = 0.6f }, new PhaseAssignment { startTime = 0.9f } };

    [ShowInInspector]
    AgentPhase currentPhase;
    [ShowInInspector]
    int currentPhaseIndex;
    bool started;

    [ShowInInspector]
    public int DiseaseIdMask { get; private set; }

    public ParticleSystem diseaseParticle;
    [SerializeField]
    private ParticleSystem coughParticle;
    [SerializeField]
    private ParticleSystem vomitParticle;
    [SerializeField]
    private ParticleSystem cureParticle;
    public NavMeshAgent navAgent { get; private set; }

    public Renderer agentRenderer { get; private set; }


    PhaseAssignment currentPhaseAssignment {
        get {
            return phases[currentPhaseIndex];
        }
    }
    PhaseAssignment nextPhaseAssignment {
        get {
            // Wraps to the first entry after the last, so the last phase lasts until the first
            // phase's start on the next day.
            return phases[(currentPhaseIndex + 1) % phases.Length];
        }
    }

    /// <summary>
    /// Infect this agent
    /// </summary>
    /// <param name="diseaseMask">A bit mask specifying which diseases to infect with</param>
    /// <returns>The diseases which was new to this agent</returns>
    public int Afflict(int diseaseMask)
    {
        // A frozen agent takes no new diseases and its visuals are left alone; returning 0 tells
        // callers nothing was added.
        if (freezeDiseases) return 0;

        // mask for diseases which we didn't have before
        var delta = ~DiseaseIdMask & diseaseMask;

        // set all diseases
        DiseaseIdMask |= diseaseMask;

        // update visuals
        if (diseaseParticle != null)
        {
            // Masks combine bitwise: an agent holding 0b0101 that receives 0b0110 gets delta
            // 0b0010 and a stored mask of 0b0111. The mask can only be zero here if both masks
            // were zero.
            if (DiseaseIdMask == 0)
            {
                diseaseParticle.Stop();
            }
            else
            {
                // cancel curing visuals
                if (cureParticle)
                {
                    cureParticle.Stop();
                    cureParticle.GetComponentInChildren<Light>(true).enabled = false;
                }

                // turn on disease visuals.
                diseaseParticle.Play();
                var m = diseaseParticle.main;
                var col = DiseaseManager.Instance.GetDiseaseColor(DiseaseIdMask);
                // Keeps the particle's configured transparency and takes only the hue of the
                // combined disease color.
                col.a = m.startColor.color.a;
                m.startColor = new ParticleSystem.MinMaxGradient { color = col };

                // update color for coughing particle effect
                if (coughParticle)
                {
                    var main = coughParticle.main;
                    // startColor is a struct, so the copy is edited and then assigned back for the
                    // change to apply.
                    var startColor = main.startColor;
                    startColor.color = col;
                    main.startColor = startColor;
                }
                if (vomitParticle)
                {
                    var main = vomitParticle.main;
                    var startColor = main.startColor;
                    startColor.color = col;
                    main.startColor = startColor;
                }
            }
        }
        return delta;
    }

    /// <summary>
    /// Cure all diseases off this agent
    /// </summary>
    public void Cure()
    {
        // Clears every disease at once and, unlike Afflict, ignores freezeDiseases.
        DiseaseIdMask = 0;
        if (diseaseParticle != null)
            diseaseParticle.Stop();
        // Coroutines cannot start on an inactive object, so the cure effect and the light fade
        // only run for an active agent.
        if (cureParticle && gameObject.activeSelf)
        {
            cureParticle.Play();
            StartCoroutine(FadeLights());
        }
    }
    IEnumerator FadeLights()
    {
        var light = cureParticle.GetComponentInChildren<Light>(true);
        light.enabled = true;
        var start = Time.time;
        // The fade lasts as long as the cure particle's duration. With a duration of 2 and an
        // intensity of 3, the light is at 1.5 after one second.
        var dur = cureParticle.main.duration;
        var intensity = light.intensity;
        while (Time.time - start < dur)
        {
            light.intensity = Mathf.Lerp(intensity, 0, (Time.time - start) / dur);
            yield return null;
        }
        light.enabled = false;
        // Restoring the intensity after switching the light off lets the next cure fade from full
        // brightness again.
        light.intensity = intensity;
    }

    /// <summary>
    /// Play a cough particle effect
    /// </summary>
    public void Cough()
    {
        if(coughParticle)
        {
            coughParticle.Play();
            GetComponentInChildren<VillagerSoundPlayer>().PlayCoughSound();
        }
    }

    /// <summary>
    /// Play a vomit particle effect
    /// </summary>
    public void Vomit()
    {
        if (vomitParticle)
        {
            vomitParticle.Play();
            GetComponentInChildren<VillagerSoundPlayer>().PlayVomitSound();
        }
    }

    /// <summary>
    /// Changes the color of this agents renderer
    /// </summary>
    public void SetColor(Color newCol)
    {
        // Reading material gives this renderer its own material instance, so only this agent
        // changes color.
        agentRenderer.material.color = newCol;
    }

    /// <summary>
    /// Make this agent visible 
    /// </summary>
    public void EnableRendering()
    {
        agentRenderer.enabled = true;
        // Disease particles resume only for infected agents, undoing the Stop in DisableRendering.
        if(DiseaseIdMask != 0 && diseaseParticle)
        {
            diseaseParticle.Play();
        }
    }

    /// <summary>
    /// make this agent invisible
    /// </summary>
    public void DisableRendering()
    {
        agentRenderer.enabled = false;
        if(diseaseParticle)
        {
            diseaseParticle.Stop();
        }
    }

    void Awake()
    {
        // Pairs with UnRegister in OnDestroy. Kill only deactivates the agent, so a killed agent
        // stays registered.
        MonoSingleton<AgentTracker>.Instance.Register(this);

        if (diseaseParticle != null)
            diseaseParticle.Stop();

        navAgent = GetComponent<NavMeshAgent>();
        // Integer Random.Range excludes its upper bound, so priorities run from 0 to 99 and agents
        // do not all share one avoidance priority.
        navAgent.avoidancePriority = UnityEngine.Random.Range(0, 100);

        for (int i = 0; i < phases.Length; i++)
        {
            // Cloning gives each agent its own phase objects, because phases keep per-agent state
            // such as their task lists.
            phases[i].instance = phases[i].phase.Create(this);
            // Shifts each start by up to 0.05 of a day either way, so 0.2 becomes a value between
            // 0.15 and 0.25.
            phases[i].startTime += UnityEngine.Random.Range(0f, 0.1f) - 0.05f;
        }

        agentRenderer = GetComponentInChildren<Renderer>();
    }

    void OnDestroy()
    {
        MonoSingleton<AgentTracker>.Instance.UnRegister(this);
    }

    [ContextMenu("SetHome")]
    void Reset()
    {
        var sleepStations = FindObjectsOfType<AgentSleepStation>();
        home = sleepStations[UnityEngine.Random.Range(0, sleepStations.Length)];
    }

    void OnEnable()
    {
        // Counts the phases already started today, minus one, and wraps a result of -1 to the last
        // phase. With starts 0.2, 0.6 and 0.9, time 0.7 gives index 1; at time 0.1 no phase has
        // started, so -1 wraps to 2, the overnight phase.
        currentPhaseIndex = -1;
        foreach (var p in phases)
        {
            if (p.startTime < MonoSingleton<TimeManager>.Instance.CurrentTimeOfDayScalar)
            {
                currentPhaseIndex++;   
            }
        }
        currentPhaseIndex += phases.Length;
        currentPhaseIndex %= phases.Length;
        currentPhase = currentPhaseAssignment.instance;
        // Start enters the first phase; a re-enabled agent enters its phase here.
        if (started)
            Start();
        // Each enable starts a fresh tick loop; OnDisable stops it along with any running light
        // fade.
        StartCoroutine(DiseaseTick());
    }
    void OnDisable()
    {
        StopAllCoroutines();
        currentPhase.Leave();
    }

    /// <summary>
    /// Gives a phase's length as a fraction of a day and wraps past midnight: from 0.9 to 0.2 gives
    /// (1 - 0.9) + 0.2 = 0.3. Callers scale the result by TimeInADay.
    /// </summary>
    float PhaseDuration(float startTime, float endTime)
    {
        if (endTime < startTime)
        {
            return (1 - startTime) + endTime;
        }
        return endTime - startTime;
    }

    void Start()
    {
        started = true;
        // Enters the phase chosen in OnEnable, which Unity runs before Start.
        currentPhase.Enter(PhaseDuration(currentPhaseAssignment.startTime, nextPhaseAssignment.startTime) * MonoSingleton<TimeManager>.Instance.TimeInADay);

    }

    void Update()
    {
        if(DiseaseIdMask != 0)
        {
            Debug.DrawRay(transform.position, Vector3.up * 20, Color.green);
        }

        // Holds the last phase until the day wraps past midnight, because its next phase starts on
        // the following day.
        if (!(currentPhaseIndex == phases.Length - 1 && MonoSingleton<TimeManager>.Instance.CurrentTimeOfDayScalar >= currentPhaseAssignment.startTime))
        {
            // Both sides are measured from the first phase's start. With starts 0.2, 0.6 and 0.9,
            // phase 0 at time 0.61 gives 0.4 < 0.41 and moves to phase 1. The last phase at 0.21
            // gives 0 < 0.01 and moves to phase 0, while at 0.1 the right side is negative and the
            // phase holds.
            if (nextPhaseAssignment.startTime - phases[0].startTime < (MonoSingleton<TimeManager>.Instance.CurrentTimeOfDayScalar - phases[0].startTime))
            {
                currentPhase.Leave();
                currentPhaseIndex++;
                currentPhaseIndex %= phases.Length;
                currentPhase = currentPhaseAssignment.instance;
                currentPhase.Enter(PhaseDuration(currentPhaseAssignment.startTime, nextPhaseAssignment.startTime) * MonoSingleton<TimeManager>.Instance.TimeInADay);
            }
        }
        currentPhase.Update();
    }
    IEnumerator DiseaseTick()
    {
        while (true)
        {
            // Each cycle waits about two seconds before every roll: three cough rolls and one
            // vomit roll, roughly eight seconds in all. Freezing skips the rolls but keeps the
            // timing.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.9f, 2.1f));
            if(!freezeDiseases)
            DiseaseManager.Instance.TickCough(this);

            yield return new WaitForSeconds(UnityEngine.Random.Range(1.9f, 2.1f));
            if (!freezeDiseases)
                DiseaseManager.Instance.TickCough(this);
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.9f, 2.1f));
            if (!freezeDiseases)
                DiseaseManager.Instance.TickVomit(this);
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.9f, 2.1f));
            if (!freezeDiseases)
                DiseaseManager.Instance.TickCough(this);
        }
    }
    [ContextMenu("Update home")]
    void OnValidate()
    {
        phases = phases.OrderBy((p) => p.startTime).ToArray();
    }

    public void Kill()
    {
        if (DeathParticles)
        {
            // The effect keeps the agent's yaw and roll but is tipped -90 degrees about x, and is
            // destroyed after two seconds.
            var particles = GameObject.Instantiate(DeathParticles, transform.position, Quaternion.Euler(-90, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
            particles.GetComponent<ParticleSystem>().Play();
            GameObject.Destroy(particles, 2);
        }
        // Deactivating runs OnDisable, which stops the disease tick and leaves the current phase.
        gameObject.SetActive(false);
    }
}
