/*
 * Runs its child states in order as one state. When a child's Update returns false, the next child
 * is entered and updated in the same frame. The queue returns false once the last child finishes.
 */
using System.Collections.Generic;

public abstract class TaskQueue : TaskState
{
    int current = 0;
    public readonly List<TaskState> states = new List<TaskState>();

    public override void OnEnter()
    {
        current = 0;
        if (current < states.Count)
        {
            states[current].OnEnter();
        }
    }

    public override void OnLeave()
    {
        states[current].OnLeave();
    }

    public override bool Update()
    {
        if (current >= states.Count)
            return false;

        if (states[current].Update())
            return true;

        current += 1;

        if (current < states.Count)
        {
            states[current - 1].OnLeave();
            states[current].OnEnter();
            return states[current].Update();
        }
        else
        {
            // Stays on the last child so that OnLeave still has a valid index.
            current -= 1;
            return false;
        }
    }
}
