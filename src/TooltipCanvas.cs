/*
 * On start, clears the tooltip text, hides the box's graphics instantly, and keeps the canvas
 * across scene loads.
 */
using UnityEngine.UI;

[UnityEngine.AddComponentMenu("")]
public class TooltipCanvas : InstantiatableCanvas
{
    public Text tooltipText;
    public UnityEngine.RectTransform tooltipBox;

    void Start()
    {
        tooltipText.text = string.Empty;
        var graphics = tooltipBox.GetComponentsInChildren<Graphic>();
        foreach(var graphic in graphics)
        {
            // A duration of 0 applies the zero alpha at once.
            graphic.CrossFadeAlpha(0f, 0f, true);
        }
        DontDestroyOnLoad(gameObject);
    }
}
