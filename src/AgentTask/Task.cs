/*
 * Task assets define behaviour shared by all agents and hand out one TaskState per agent through
 * CreateState.
 */
using UnityEngine;

namespace AgentTask
{
    public abstract class Task : ScriptableObject
    {
        public enum Category
        {
            None,
            Greedy,
            Alcoholic,
            Glutton,
            NatureLover,
            Atheist
        }

        public Category category;
        // Should return an instantiated version of this task.
        public abstract TaskState CreateState(AgentBehaviour agent);

        protected State DefaultCreateState<State>(AgentBehaviour agent)
            where State : TaskState, new()
        {
            State state = new State();
            state.definition = this;
            state.agent = agent;
            // Create runs last so it can read definition and agent, as PatrollTaskState.Create
            // does.
            state.Create();
            return state;
        } 
    }
}
