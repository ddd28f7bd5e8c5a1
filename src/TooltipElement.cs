/*
 * Makes a UI element report pointer enter and exit to the TooltipManager singleton. Awake adds
 * EventTrigger entries, creating the EventTrigger if none exists. Entering picks a side and an
 * anchor, and exiting clears the tooltip. isShowing records whether this element opened the
 * tooltip. The TooltipText setter and OnDisable use it so they only touch the shared tooltip while
 * this element has it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class TooltipElement : MonoBehaviour
{
    private bool isShowing;
    [SerializeField, Multiline] private string tooltipText = "Default Tooltip";

    public string TooltipText
    {
        get { return tooltipText; }
        // Changing the text while the tooltip is showing pushes the new text to the visible
        // tooltip at once.
        set
        {
            tooltipText = value;
            if (isShowing)
            {
                TooltipManager.Instance.UpdateText(tooltipText);
            }
        }
    }

    void Awake()
    {
        var eventTrigger = GetComponent<EventTrigger>();
        if (!eventTrigger)
            eventTrigger = gameObject.AddComponent<EventTrigger>();

        // Entries are appended, so any triggers already on the component stay in place.
        var entryEnter = new EventTrigger.TriggerEvent();
        entryEnter.AddListener(OnPointerEnter);
        var entryExit = new EventTrigger.TriggerEvent();
        entryExit.AddListener(OnPointerExit);
        eventTrigger.triggers.Add(new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerEnter,
            callback = entryEnter
        });
        eventTrigger.triggers.Add(new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit,
            callback = entryExit
        });
    }

    public void OnPointerEnter(BaseEventData eventData)
    {
        var rectTransform = GetComponent<RectTransform>();
        isShowing = true;
        // Elements right of the screen center get a tooltip on their left, with flip set. For
        // example, with width 1920 and x = 1500, 1500 - 960 > 0, so it goes left. Screen.width / 2
        // is integer division.
        if(rectTransform.position.x - Screen.width/2 > 0)
        {
            // rect.width times lossyScale.x turns the element's local width into a world-space
            // offset.
            TooltipManager.Instance.SetTooltip(TooltipText, rectTransform.position - Vector3.right * rectTransform.rect.width * rectTransform.lossyScale.x, true);
        } else
        {
            TooltipManager.Instance.SetTooltip(TooltipText, rectTransform.position + Vector3.right * rectTransform.rect.width * rectTransform.lossyScale.x);
        }
    }

    public void OnPointerExit(BaseEventData eventData)
    {
        isShowing = false;
        TooltipManager.Instance.ClearTooltip();
    }

    /// <summary>
    /// Clears the shared tooltip if this element was showing it when disabled.
    /// </summary>
    private void OnDisable()
    {
        if (isShowing)
        {
            TooltipManager.Instance.ClearTooltip();
        }
    }
}
