/*
 * Splits a phase's duration evenly across taskSlots sleep task states and runs them one after
 * another. Enter builds fresh states and starts the first. Update moves to the next state once
 * each interval passes, and restarts the current one whenever its Update returns false.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class AgentSleepPhase : AgentPhase
{
    [SerializeField]
    AgentTask.Task sleepTask;

    private int currentTask;
    private float interval;
    private float epoch;

    [SerializeField]
    private int taskSlots = 2;
    List<TaskState> tasks = new List<TaskState>();

    public override void Enter(float duration)
    {
        tasks.Clear();
        for (int i = 0; i < taskSlots; i++)
            tasks.Add(sleepTask.CreateState(agent));
        // With a duration of 300 and 2 slots, the switch comes after 150; the last task runs until
        // Leave.
        interval = duration / taskSlots;
        epoch = Time.time;
        currentTask = 0;
        tasks[currentTask].OnEnter();
    }

    public override void Leave()
    {
        tasks[currentTask].OnLeave();
    }

    public override void Update()
    {
        if (Time.time - epoch > interval && currentTask < tasks.Count - 1)
        {
            tasks[currentTask].OnLeave();
            currentTask++;
            // Advancing epoch by one interval ties each switch to Enter's time, not to the frame
            // that noticed it.
            epoch += interval;
            tasks[currentTask].OnEnter();
        }
        else if (!tasks[currentTask].Update())
        {
            Debug.Log("REFRESH!");
            tasks[currentTask].OnLeave();
            tasks[currentTask].OnEnter();
        }
    }
}
