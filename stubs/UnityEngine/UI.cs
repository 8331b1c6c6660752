// A stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events), written for
// this project; it is not Unity's code. Nothing is drawn: each UI component stores what is set. Taps come from the
// host through Button.Tap().
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time. Instantiate copies them, re-binding those whose target is a copied object.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        protected void AddCall(Delegate listener)
        {
            if (listener == null) return;
            calls.AddRange(listener.GetInvocationList());
        }

        protected void RemoveCall(Delegate listener)
        {
            if (listener == null) return;
            foreach (Delegate d in listener.GetInvocationList())
            {
                // Only the first listener equal to each removed delegate goes, so one added twice
                // stays once; Unity's RemoveListener drops every matching call.
                int i = calls.FindIndex(c => c.Equals(d));
                if (i >= 0) calls.RemoveAt(i);
            }
        }

        public void RemoveAllListeners() { calls.Clear(); }

        /// <summary>
        /// Gives Instantiate a copy of the runtime listeners and moves those aimed at an original
        /// object onto its copy; in Unity, Instantiate carries over only persistent listeners set
        /// in the Inspector, so listeners added with AddListener are not copied there.
        /// </summary>
        internal UnityEventBase CloneRemapped(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in calls)
            {
                Object target = d.Target as Object;
                Object mapped = target is null ? null : remap(target);
                copy.calls.Add(mapped is null || ReferenceEquals(mapped, target) ? d : Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            foreach (Delegate d in calls.ToArray()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
    }

    /// <summary>Its entries receive the pointer events that Button.Tap sends to its GameObject.</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
            set { m_Delegates = value; }
        }

        internal void Send(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.normalColor = Color.white;
                c.highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
                c.pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
                c.disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5f);
                return c;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Image m_Image;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>The Image set here, or else the Image on the same GameObject.</summary>
        public Image image { get { return m_Image != null ? m_Image : GetComponent<Image>(); } set { m_Image = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        /// <summary>
        /// Reads only the flag; Unity also returns false when an enclosing CanvasGroup blocks
        /// interaction.
        /// </summary>
        public bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// HOST SIDE, not a Unity API: a finger tap on this button. Nothing happens (false) unless its GameObject is
        /// active in the hierarchy. Then the EventTriggers on the same GameObject get PointerDown; onClick runs if the
        /// button is enabled and interactable (PointerClick entries follow); then PointerUp. Returns whether onClick ran.
        /// Exceptions from the handlers are logged as Unity does, and Destroy calls take effect when the tap ends.
        /// </summary>
        public bool Tap()
        {
            if (destroyed || !gameObject.activeInHierarchy) return false;
            bool clicked = false;
            Engine.Deferred(() =>
            {
                EventTrigger[] triggers = GetComponents<EventTrigger>();
                BaseEventData data = new BaseEventData();
                Send(triggers, EventTriggerType.PointerDown, data);
                if (isActiveAndEnabled && interactable)
                {
                    clicked = true;
                    Engine.Safe(() => onClick.Invoke());
                }
                Send(triggers, EventTriggerType.PointerClick, data);
                Send(triggers, EventTriggerType.PointerUp, data);
            });
            return clicked;
        }

        static void Send(EventTrigger[] triggers, EventTriggerType id, BaseEventData data)
        {
            foreach (EventTrigger t in triggers)
                if (t.isActiveAndEnabled) Engine.Safe(() => t.Send(id, data));
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] float m_HorizontalNormalizedPosition;
        [SerializeField] float m_VerticalNormalizedPosition;
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        /// <summary>
        /// Both positions store any value as given and move nothing; Unity computes them from the
        /// content's bounds, and its setters move the content.
        /// </summary>
        public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }
}
