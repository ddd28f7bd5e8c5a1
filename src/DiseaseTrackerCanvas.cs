/*
 * Draws screen-space markers over the 3D scene each frame: a pooled set of disease trackers
 * showing coloured pips for each disease an active agent carries, and one location tracker per
 * infectable station showing its self-destruct countdown. Awake builds both pools from the
 * serialized templates and finds the stations once, so stations added later get no tracker.
 * LateUpdate first fills the agent trackers in order and hides the unused ones. It then positions
 * and fades each location tracker, with the locations and locationTrackers arrays kept
 * index-aligned.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("")]
public class DiseaseTrackerCanvas : InstantiatableCanvas
{
    [SerializeField]
    private DiseaseTracker tracker;

    [Space]
    [SerializeField]
    private LocationTracker locationTracker;

    [SerializeField]
    private float yOffset = 2;

    /// <summary>
    /// Fixed pool size: at most this many agents get a marker in one frame, and the serialized
    /// tracker counts as the first.
    /// </summary>
    [SerializeField]
    private int bufferSize = 100;

    private DiseaseTracker[] trackers;

    private AgentSlotStation[] locations;
    private LocationTracker[] locationTrackers;

    [SerializeField]
    private float locationYOffset = 4;

    void Awake()
    {
        trackers = new DiseaseTracker[bufferSize];
        // The template itself is slot 0, so bufferSize - 1 clones are made under this canvas.
        trackers[0] = tracker;

        for (int i = 1; i < trackers.Length; i++)
        {
            trackers[i] = Instantiate(tracker, transform);
        }

        locations = FindObjectsOfType<AgentSlotStation>().Where(l => l.infectable).ToArray();
        locationTrackers = new LocationTracker[locations.Length];
        // The template is moved to the last sibling and its clones are appended after it, so
        // location trackers render above the disease trackers.
        locationTracker.transform.SetAsLastSibling();
        locationTrackers[0] = locationTracker;

        for (int i = 1; i < locationTrackers.Length; i++)
        {
            locationTrackers[i] = Instantiate(locationTracker, transform);
        }
    }

    /// <summary>
    /// Unity calls LateUpdate after every Update, so screen positions use this frame's moved agents
    /// and camera.
    /// </summary>
    void LateUpdate()
    {
        UpdateAgentDiseases();

        float fov = Camera.main.fieldOfView;
        Vector3 camPos = Camera.main.transform.position;
        Vector3 camFwd = Camera.main.transform.forward;

        for (int i = 0; i < locationTrackers.Length; i++)
        {
            AgentSlotStation location = locations[i];
            LocationTracker tracker = locationTrackers[i];
            
            Vector3 between = location.transform.position - camPos;
            Vector3 proj = Vector3.Project(between, camFwd);

            tracker.rectT.position = Camera.main.WorldToScreenPoint(location.transform.position + Vector3.up * locationYOffset);
            // InverseLerp clamps to 0..1, so scale is 1 at a depth of 100 or closer and 0 at 250
            // or farther; a depth of 175 gives 0.5.
            tracker.rectT.localScale = Vector3.one * Mathf.InverseLerp(250, 100, proj.magnitude);

            // Outside the view angle the tracker is faded out whatever its countdown state.
            if (Vector3.Angle(camFwd, between) < fov)
            {
                if (location.IsSelfDestructing)
                {
                    if (!tracker.Showing)
                        tracker.Reveal();
                }
                else
                {
                    if (tracker.Showing)
                        tracker.Disable();
                }

                // Fraction of the countdown remaining; with 3 of 10 seconds left, 0.3 of the image
                // is filled.
                tracker.timeLeftImage.fillAmount = location.SelfDestructTimeLeft / location.SelfDestructTime;
            }
            else
            {
                tracker.Disable();
            }
        }
    }

    private void UpdateAgentDiseases()
    {
        // Inactive agents get no marker here; RefreshTally counts them as dead.
        var agents = AgentTracker.Instance.GetEnumerator().Where(a => a.gameObject.activeSelf);

        float fov = Camera.main.fieldOfView;
        Vector3 camPos = Camera.main.transform.position;
        Vector3 camFwd = Camera.main.transform.forward;

        int index = 0;
        Vector3 yOff = Vector3.up * yOffset;

        // Colours for disease ids 0..31, one for each bit of the int mask.
        Color[] colors = new Color[32];

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = DiseaseManager.Instance.GetDisease(i).color;
        }

        foreach (var agent in agents)
        {
            Vector3 between = agent.transform.position - camPos;
            Vector3 proj = Vector3.Project(between, camFwd);

            int bitMask = agent.DiseaseIdMask;

            if (!agent.freezeDiseases)
            {
                // A marker goes only to agents that carry a disease, lie inside the view angle and
                // are under 200 units away.
                if (bitMask != 0 && Vector3.Angle(camFwd, between) < fov && between.magnitude < 200)
                {
                    // Updating the tracker
                    DiseaseTracker tracker = trackers[index++];

                    tracker.rectT.position = Camera.main.WorldToScreenPoint(agent.transform.position + yOff);
                    // Same depth scaling as the location trackers, shrunk to 60 percent.
                    tracker.rectT.localScale = Vector3.one * Mathf.InverseLerp(250, 100, proj.magnitude) * 0.6f;

                    int imageIndex = 0;
                    // Each set bit takes the next free image in order, so mask 0b101 colours image
                    // 0 with disease 0 and image 1 with disease 2; diseases beyond the image count
                    // are not shown.
                    for (int i = 0; i < colors.Length && imageIndex < tracker.images.Length; i++)
                    {
                        if ((1 << i & bitMask) != 0)
                        {
                            var img = tracker.images[imageIndex++];

                            img.enabled = true;
                            img.color = colors[i];
                        }
                    }

                    // Disable remaining
                    for (; imageIndex < tracker.images.Length; imageIndex++)
                    {
                        tracker.images[imageIndex].enabled = false;
                    }

                    tracker.gameObject.SetActive(true);
                }
            }

            // This check runs after each agent, so trackers[index++] never reads past the pool;
            // the remaining agents get no marker this frame.
            if (index >= trackers.Length)
            {
                Debug.LogWarning("ran out of trackers");
                break;
            }
        }

        // Trackers not claimed this frame are hidden, so a marker disappears as soon as its agent
        // stops qualifying.
        for (; index < trackers.Length; index++)
        {
            trackers[index].gameObject.SetActive(false);
        }
    }
}
