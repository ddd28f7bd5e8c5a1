using UnityEngine;

public class WaitState : TaskState
{
    float waitFor, epoch, seconds, jitter;

    public WaitState(float seconds, float jitter = 0)
    {
        this.seconds = seconds;
        this.jitter = jitter;
    }
    public override void Create()
    {
        
    }

    public override void OnEnter()
    {
        epoch = Time.time;
        // Random.Range is added on top of seconds, so the wait is roughly twice seconds. Example:
        // seconds 2 and jitter 1 wait between 3.5 and 6 seconds.
        waitFor = seconds + UnityEngine.Random.Range(
            seconds - (jitter / 2), 
            seconds + (jitter * 2)
            );
    }

    public override void OnLeave()
    {
        return;
    }

    public override bool Update()
    {
        return Time.time - epoch < waitFor;
    }
}
