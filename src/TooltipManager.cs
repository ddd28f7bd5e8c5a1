/*
 * Singleton that owns one TooltipUI, creates and shows it in Awake, and passes set, update and
 * clear calls through to it.
 */
using UnityEngine;

public class TooltipManager : MonoSingleton<TooltipManager>
{
    private TooltipUI tooltipUi;

    private void Awake()
    {
        // Show here only brings up the canvas. The tooltip graphics stay transparent until
        // SetTooltip fades them in.
        tooltipUi = new TooltipUI();
        tooltipUi.Show();
    }

    public void SetTooltip(string tooltip, Vector3 screenPos, bool flip = false)
    {
        tooltipUi.SetTooltip(tooltip, screenPos, flip);
    }

    public void UpdateText(string tooltip)
    {
        tooltipUi.UpdateText(tooltip);
    }

    public void ClearTooltip()
    {
        tooltipUi.ClearTooltip();
    }
}
