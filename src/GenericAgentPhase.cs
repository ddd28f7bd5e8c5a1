/*
 * A phase asset that fills a fixed number of task slots with randomly chosen tasks on Enter and
 * runs them in order. Each task gets an equal share of the phase's duration. Update moves on once
 * the current slot's time has passed, except on the last slot, which runs until the phase leaves.
 * A task whose Update returns false is left and entered again in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using AgentTask;
using System.Linq.Expressions;

[CreateAssetMenu(menuName = "Agent/Phase/Generic")]
public class GenericAgentPhase : AgentPhase
{
    [SerializeField]
    private WeightedTask[] defaultTasks;
    [SerializeField]
    private int taskSlots = 2;
    private int currentTask;
    List<TaskState> tasks = new List<TaskState>();
    float interval;
    float epoch;

    float GetCategoryWeight(Task.Category category)
    {
        return 1;
    }

    Task GetRandomTask()
    {
        // Each weight is the task's base weight plus the disease adjustment for its category,
        // floored at zero. Example: weights 2 and 3 sum to 5, and a roll of 2.5 passes the first
        // task at 2 and stops on the second at 5.
        var weightTasks = defaultTasks.Select(t => new { task = t, weight = Mathf.Max(0, t.weight + DiseaseManager.Instance.WeightFromCategory(agent.DiseaseIdMask, t.task.category)) });
        float sum = weightTasks.Sum(t => t.weight);
        float rnd = UnityEngine.Random.Range(0, sum);
        float current = 0;

        foreach (var t in weightTasks)
        {
            current += t.weight;

            if (current >= rnd)
                return t.task.task;
        }

        // Reached only if no running total meets the roll; it falls back to the last entry.
        return weightTasks.Last().task.task;
    }
    public override void Enter(float duration)
    {
        this.tasks.Clear();
        for (int i = 0; i < this.taskSlots; i++)
            this.tasks.Add(GetRandomTask().CreateState(this.agent));
        // Each task gets an equal slot of the phase. Example: a 10 second phase with 2 slots gives
        // 5 seconds per task.
        this.interval = duration / taskSlots;
        this.epoch = Time.time;
        this.currentTask = 0;
        this.tasks[this.currentTask].OnEnter();
    }
    public override void Leave()
    {
        this.tasks[this.currentTask].OnLeave();
    }
    public override void Update()
    {
        // If the current task's time slot has run out, move on to the next task.
        if (Time.time - this.epoch > this.interval && this.currentTask < this.tasks.Count - 1)
        {
            this.tasks[this.currentTask].OnLeave();
            this.currentTask += 1;
            // Adding the interval instead of resetting to now keeps slot boundaries on the
            // schedule set in Enter.
            this.epoch += this.interval;
            this.tasks[this.currentTask].OnEnter();
            return;
        }
        
        bool wentwell = this.tasks[this.currentTask].Update();

        // If the task decided to not continue, we restart it.
        if (!wentwell)
        {
            Debug.Log("REFRESH!");
            this.tasks[this.currentTask].OnLeave();
            this.tasks[this.currentTask].OnEnter();
        }
    }

    [Serializable]
    struct WeightedTask
    {
        public Task task;
        public float weight;
    }
}
