/*
 * Positions, fills and fades the tooltip box on a TooltipCanvas. SetTooltip places the box and
 * fades its graphics in, UpdateText only swaps the text, and ClearTooltip empties it and fades
 * out. Fades use fadeTime seconds and ignore time scale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TooltipUI : InstantiatableUI<TooltipUI, TooltipCanvas>
{
    /// <summary>
    /// Fade duration in seconds for both showing and hiding.
    /// </summary>
    public float fadeTime = .25f;

    public TooltipUI(UnityAction<TooltipUI> configure = null) : base(configure)
    {
        
    }

    public void SetTooltip(string tooltip, Vector3 screenpos, bool flip)
    {
        Canvas.tooltipText.text = tooltip;
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right. So corners[3].x
        // minus corners[0].x is the box's world width.
        Vector3[] corners = new Vector3[4];
        Canvas.tooltipBox.GetWorldCorners(corners);
        // When flipped, the box is moved left by its own width so it sits to the left of
        // screenpos.
        Canvas.tooltipBox.position = (flip) ? screenpos - Vector3.right*(corners[3].x - corners[0].x) : screenpos;
        // An empty or null text leaves the graphics at their current alpha, so no empty box fades
        // in.
        if(!string.IsNullOrEmpty(Canvas.tooltipText.text))
        {
            var graphics = Canvas.tooltipBox.GetComponentsInChildren<Graphic>();
            foreach (var graphic in graphics)
            {
                graphic.CrossFadeAlpha(1f, fadeTime, true);
            }
        }
    }

    public void UpdateText(string tooltip)
    {
        Canvas.tooltipText.text = tooltip;
    }

    public void ClearTooltip()
    {
        // The text is cleared at once while the box fades out over fadeTime.
        Canvas.tooltipText.text = string.Empty;
        var graphics = Canvas.tooltipBox.GetComponentsInChildren<Graphic>();
        foreach (var graphic in graphics)
        {
            graphic.CrossFadeAlpha(0f, fadeTime, true);
        }
    }
}
