/*
 * Routes quit and continue buttons to events. On Show it fills the kill and time labels from the
 * agent tracker and the game start time.
 */
using System.Linq;
using UnityEngine.Events;

public class WinScreenUI : InstantiatableUI<WinScreenUI, WinScreenCanvas>
{
    public readonly UnityEvent quitGame = new UnityEvent();
    public readonly UnityEvent continueGame = new UnityEvent();

    public WinScreenUI(UnityAction<WinScreenUI> configure = null) : base(configure)
    {
        HookSelectableEvent(Canvas.quitButton, quitGame);
        HookSelectableEvent(Canvas.continueButton, continueGame);
    }

    public override void Show()
    {
        // Agents whose GameObject is inactive count as dead, and the tracker is enumerated twice.
        var dead = MonoSingleton<AgentTracker>.Instance.GetEnumerator().Count(a => !a.gameObject.activeSelf);
        var total = MonoSingleton<AgentTracker>.Instance.GetEnumerator().Count();

        // The ratio is a float fraction, for example 3 of 4 gives 0.75. With no agents, 0 / 0f is
        // NaN. The label's text serves as the format string.
        Canvas.killText.text = string.Format(Canvas.killText.text, (dead / (float)total));

        // Same split as the super win screen: 125.4 seconds gives 2 minutes and 5 seconds.
        var time = UnityEngine.Time.time - GameController.Current.timeStartStamp;
        var s = time % 60;
        var m = (time - s) / 60;

        Canvas.timeText.text = string.Format(Canvas.timeText.text, (int)m, (int)s);

        base.Show();
    }
}
