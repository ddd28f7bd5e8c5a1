/*
 * Fades a location marker's graphics in and out, with Showing recording the last requested state
 * so callers restart a fade only when that state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationTracker : MonoBehaviour
{
    public RectTransform rectT;

    public Text timeLeftText;
    public Image timeLeftImage;

    public bool Showing { get; private set; }

    void Start()
    {
        Showing = false;

        foreach (var graphic in GetComponentsInChildren<Graphic>())
        {
            // Hidden instantly at start; the true argument runs fades on unscaled time, so they
            // continue while the game is paused.
            graphic.CrossFadeAlpha(0, 0, true);
        }
    }

    public void Reveal()
    {
        Showing = true;

        foreach (var graphic in GetComponentsInChildren<Graphic>())
        {
            graphic.CrossFadeAlpha(1, 0.8f, true);
        }
    }

    public void Disable()
    {
        Showing = false;

        foreach (var graphic in GetComponentsInChildren<Graphic>())
        {
            graphic.CrossFadeAlpha(0, 1.2f, true);
        }
    }
}
