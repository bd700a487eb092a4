// Stand-in for the Unity engine's UI, events and event-system parts: components that keep their
// state; host/ reads them for its screen and clicks them for a tap.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
    public class UnityEvent<T>
    {
        List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { listeners.Add(call); }
        public void Invoke(T arg) { foreach (UnityAction<T> a in listeners.ToArray()) a(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown }
    public class BaseEventData { }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
        internal override Component Copy()
        {
            EventTrigger t = (EventTrigger)MemberwiseClone();
            t.triggers = new List<Entry>();
            return t;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }
    public class Image : Graphic
    {
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1;
        public void SetNativeSize()
        {
            Sprite s = overrideSprite ?? sprite;
            RectTransform rt = transform as RectTransform;
            if (s != null && rt != null) rt.rect = new Rect(s.width, s.height);
        }
    }

    public struct ColorBlock
    {
        public Color disabledColor;
    }
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
        internal override Component Copy()
        {
            Button b = (Button)MemberwiseClone();
            b.onClick = new ButtonClickedEvent();
            return b;
        }
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    // Shows its text through the Text on the same object.
    public class InputField : Behaviour
    {
        public string text
        {
            get { return GetComponent<Text>().text; }
            set { GetComponent<Text>().text = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}
