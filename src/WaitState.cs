/*
 * A state that stays true for a random time around seconds, drawn again each time it is entered.
 */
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
        // Example: seconds 2 and jitter 1 wait between 1 and 3 seconds.
        waitFor = UnityEngine.Random.Range(
            seconds - jitter, 
            seconds + jitter
            );
    }

    public override void OnLeave()
    {
        return;
    }

    public override bool Update()
    {
        // Compares against Time.time, so the wait follows scaled game time.
        return Time.time - epoch < waitFor;
    }
}
