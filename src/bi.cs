/// <summary>
/// A task paired with its weight.
/// </summary>
public struct bi<T1, T2>
{
    public readonly T1 task;
    public readonly T2 weight;

    public bi(T1 task, T2 weight)
    {
        this.task = task;
        this.weight = weight;
    }
}
