/*
 * Menu canvas that keeps the settings panel hidden on wake and can fade in from a full-cover
 * graphic.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuCanvas : InstantiatableCanvas
{
    public Graphic fadeGraphic;

    public GameObject mainPanel;

    public Button continueButton;
    public Button newGameButton;
    public Button restartButton;
    public Button settingsButton;
    public Button exitGameButton;

    [Space]
    public GameObject settingsPanel;
    public Button backButton;

    void Awake()
    {
        settingsPanel.SetActive(false);
    }

    public void FadeIn(float duration)
    {
        StartCoroutine(_FadeIn(duration));
    }

    private IEnumerator _FadeIn(float duration)
    {
        fadeGraphic.enabled = true;

        fadeGraphic.CrossFadeAlpha(1, 0, true);
        // Waiting one frame lets the instant jump to full opacity apply before the fade to
        // transparent starts from it.
        yield return null;
        fadeGraphic.CrossFadeAlpha(0, duration, true);
    }
}
