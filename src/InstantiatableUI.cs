using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Instantiates the canvas prefab that Resources holds under the canvas class's name, hands itself
/// to configure and leaves the canvas hidden until Show.
/// </summary>
public abstract class InstantiatableUI<TUI, TCanvas>
    where TUI : InstantiatableUI<TUI, TCanvas>
    where TCanvas : InstantiatableCanvas
{
    public readonly UnityEvent onShow = new UnityEvent();
    public readonly UnityEvent onDestroy = new UnityEvent();

    protected TCanvas Canvas { get; private set; }

    public bool IsShowing { get { return Canvas.gameObject.activeSelf; } }

    protected InstantiatableUI(UnityAction<TUI> configure)
    {
        var prefab = (GameObject)Resources.Load(typeof(TCanvas).Name);
        Canvas = UnityEngine.Object.Instantiate(prefab).GetComponent<TCanvas>();
        Canvas.onDestroyed.AddListener(onDestroy.Invoke);
        if (configure != null)
        {
            configure((TUI)this);
        }
        Hide();
    }

    public virtual void Show()
    {
        Canvas.gameObject.SetActive(true);
        onShow.Invoke();
    }

    public void Hide()
    {
        Canvas.gameObject.SetActive(false);
    }

    protected void HookSelectableEvent(Button button, UnityEvent unityEvent)
    {
        HookSelectableEvent(button, b => b.onClick, unityEvent.Invoke);
    }

    protected void HookSelectableEvent(Button button, UnityAction action)
    {
        HookSelectableEvent(button, b => b.onClick, action);
    }

    protected void HookSelectableEvent<TSelectable>(TSelectable selectable, Func<TSelectable, UnityEvent> selectEvent, UnityEvent unityEvent)
        where TSelectable : Selectable
    {
        HookSelectableEvent(selectable, selectEvent, unityEvent.Invoke);
    }

    protected void HookSelectableEvent<TSelectable>(TSelectable selectable, Func<TSelectable, UnityEvent> selectEvent, UnityAction action)
        where TSelectable : Selectable
    {
        selectEvent(selectable).AddListener(action);
    }
}
