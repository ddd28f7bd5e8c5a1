/*
 * An empty canvas type and its matching UI wrapper, which forwards an optional configure callback
 * to its base.
 */
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("")]
public class HUD_CanvasCanvas : InstantiatableCanvas
{

}

public class HUD_CanvasUI : InstantiatableUI<HUD_CanvasUI, HUD_CanvasCanvas>
{
    public HUD_CanvasUI(UnityAction<HUD_CanvasUI> configure = null) : base(configure)
    {
    }
}
