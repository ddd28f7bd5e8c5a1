// Stands in for Unity's engine: the UI components and event triggers. Nothing is drawn; graphics
// keep their colour, fill, text and faded alpha, and selectables fire their events as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
    }

    /// <summary>
    /// Only two of Unity's trigger types exist here.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit
    }

    public class EventTrigger : MonoBehaviour
    {
        [SerializeField]
        List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get { return m_Delegates; } }

        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        [SerializeField]
        Color m_Color = Color.white;
        float fadeFrom = 1, fadeTo = 1, fadeStart, fadeDuration;
        bool unscaled;

        public Color color { get { return m_Color; } set { m_Color = value; } }

        /// <summary>The alpha that CrossFadeAlpha has reached.</summary>
        public float crossFadeAlpha
        {
            get
            {
                float elapsed = (unscaled ? Time.unscaledTime : Time.time) - fadeStart;
                return fadeDuration <= 0 ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, elapsed / fadeDuration);
            }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = crossFadeAlpha;
            fadeTo = alpha;
            unscaled = ignoreTimeScale;
            fadeStart = ignoreTimeScale ? Time.unscaledTime : Time.time;
            fadeDuration = duration;
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        float m_FillAmount = 1;

        /// <summary>
        /// The setter stores any value, while Unity clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField]
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        [SerializeField]
        bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField]
        bool m_IsOn;
        [SerializeField]
        ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        float m_Value;
        [SerializeField]
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                    return;
                // No clamping or rounding to whole numbers takes place, unlike Unity's Slider,
                // which keeps value within minValue and maxValue.
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}
