/*
 * Routes the quit and continue buttons to events, and on Show fills in the elapsed play time.
 */
using UnityEngine.Events;

public class SuperWinScreenUI : InstantiatableUI<SuperWinScreenUI, SuperWinScreenCanvas>
{
    public readonly UnityEvent quitGame = new UnityEvent();
    public readonly UnityEvent continueGame = new UnityEvent();

    public SuperWinScreenUI(UnityAction<SuperWinScreenUI> configure = null) : base(configure)
    {
        HookSelectableEvent(Canvas.quitButton, quitGame);
        HookSelectableEvent(Canvas.continueButton, continueGame);
    }

    public override void Show()
    {
        // Elapsed seconds since GameController.Current.timeStartStamp are split into whole minutes
        // and seconds. For example, 125.4 gives s = 5.4 and m = 2, which prints as 2 and 5.
        var time = UnityEngine.Time.time - GameController.Current.timeStartStamp;
        var s = time % 60;
        var m = (time - s) / 60;

        // The label's current text is the format string: {0} takes minutes and {1} takes seconds,
        // and the result replaces that text.
        Canvas.timeText.text = string.Format(Canvas.timeText.text, (int)m, (int)s);

        base.Show();
    }
}
