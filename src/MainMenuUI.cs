/*
 * Wraps the main menu canvas and turns its buttons into public UnityEvents for outside code to
 * subscribe to. The constructor runs once per instance and does the wiring through
 * HookSelectableEvent. The settings and back buttons both run the same panel toggle.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainMenuUI : InstantiatableUI<MainMenuUI, MainMenuCanvas>
{
    public readonly UnityEvent onStartNewGame = new UnityEvent();
    public readonly UnityEvent onContinue = new UnityEvent();
    public readonly UnityEvent onExit = new UnityEvent();
    public readonly UnityEvent onRestart = new UnityEvent();

    public MainMenuUI(UnityAction<MainMenuUI> configure) : base(configure)
    {
        // Each button's onClick is routed to the matching event, so listeners go on the events
        // rather than on the buttons.
        HookSelectableEvent(Canvas.continueButton, b => b.onClick, onContinue);
        HookSelectableEvent(Canvas.newGameButton, b => b.onClick, onStartNewGame);
        HookSelectableEvent(Canvas.settingsButton, b => b.onClick, ToggleSettingsPanel);
        HookSelectableEvent(Canvas.exitGameButton, b => b.onClick, onExit);
        HookSelectableEvent(Canvas.restartButton, b => b.onClick, onRestart);
        HookSelectableEvent(Canvas.backButton, ToggleSettingsPanel);
    }

    public override void Show()
    {
        // The fade overlay is switched off before the base Show runs.
        Canvas.fadeGraphic.enabled = false;
        base.Show();
    }

    /// <summary>
    /// The settings panel is flipped first, and the main panel is then set to the opposite of its
    /// new state. So if both were active, settings turns off and main stays on, and one panel ends
    /// up shown.
    /// </summary>
    private void ToggleSettingsPanel()
    {
        Canvas.settingsPanel.SetActive(!Canvas.settingsPanel.activeSelf);
        Canvas.mainPanel.SetActive(!Canvas.settingsPanel.activeSelf);
    }

    public void FadeIn(float duration)
    {
        Canvas.FadeIn(duration);
    }

    /// <summary>
    /// Shows continue and restart and hides new game.
    /// </summary>
    public void SwitchToActivePlayButtons()
    {
        Canvas.continueButton.gameObject.SetActive(true);
        Canvas.restartButton.gameObject.SetActive(true);
        Canvas.newGameButton.gameObject.SetActive(false);
    }

    public void SetNewGameText(string newText)
    {
        // Reads the Text component on the new game button's own GameObject.
        Canvas.newGameButton.GetComponent<Text>().text = newText;
    }

    private class UnityEventMock<T> : UnityEvent<T> where T : struct
    {
    }
}
