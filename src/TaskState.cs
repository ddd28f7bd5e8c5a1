/// <summary>
/// Abstract base holding a task definition and an agent; subclasses implement Create, OnEnter,
/// OnLeave and a bool-returning Update.
/// </summary>
public abstract class TaskState
{
	public AgentTask.Task definition { get; set; }

	public AgentBehaviour agent { get; set; }

	public abstract void Create();

	public abstract void OnEnter();

	public abstract void OnLeave();

	public abstract bool Update();
}
