// Plain stand-in for Unity UI (uGUI): canvas, event system, selectables, text entry and graphics.
// Nothing renders; components hold their state, and text entry reads Input each frame.
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        [NonSerialized] GameObject m_Selected;
        [NonSerialized] bool m_Selecting;

        // With no EventSystem in the scene, one is made on first use and kept across scenes.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    s_Current = go.AddComponent<EventSystem>();
                    DontDestroyOnLoad(go);
                }
                return s_Current;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, null); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A call made while a selection change is running, such as one from an OnSelect or
            // OnDeselect handler, is dropped silently here. Unity also drops it but logs an error.
            if (m_Selecting || selected == m_Selected) return;
            m_Selecting = true;
            try
            {
                pointer = pointer ?? new BaseEventData(this);
                var previous = m_Selected;
                if (previous != null)
                    foreach (var c in previous.GetComponents<Component>())
                        if (c is IDeselectHandler h) h.OnDeselect(pointer);
                m_Selected = selected;
                if (selected != null)
                    foreach (var c in selected.GetComponents<Component>())
                        if (c is ISelectHandler h) h.OnSelect(pointer);
            }
            finally { m_Selecting = false; }
        }

        protected override void OnEnable() { s_Current = this; }
        protected override void OnDisable() { if (s_Current == this) s_Current = null; }
    }
}

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;
    }

    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        [NonSerialized] Coroutine m_Fade;

        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (m_Fade != null) { StopCoroutine(m_Fade); m_Fade = null; }
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetAlpha(alpha); return; }
            m_Fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0f; t < duration; )
            {
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(from + (to - from) * Math.Min(1f, t / duration));
                yield return null;
            }
            m_Fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }

        public void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable = true;

        // Like Unity, a CanvasGroup above with interactable off makes the control non-interactable.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Every CanvasGroup up to the root is checked. This stub has no ignoreParentGroups,
            // which in Unity stops the walk at a group that sets it.
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any click counts, since PointerEventData here carries no button; Toggle does the
            // same. Unity's Button and Toggle react only to the left button.
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                PlayEffect(false);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void PlayEffect(bool instant)
        {
            if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        protected override void Start() { PlayEffect(true); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        public float normalizedValue
        {
            get { return m_MaxValue == m_MinValue ? 0f : Math.Clamp((m_Value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f); }
            set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Math.Clamp(value, 0f, 1f); }
        }

        void Set(float input)
        {
            float v = Math.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = MathF.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = Math.Clamp(value, 0f, 1f); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public Scrollbar verticalScrollbar;
        /// <summary>
        /// A plain field: setting it neither moves the content nor updates verticalScrollbar.
        /// Unity's property scrolls the content and keeps the scrollbar in step.
        /// </summary>
        public float verticalNormalizedPosition;
    }

    /// <summary>
    /// No layout is done: the layout groups, like AspectRatioFitter below, never move or size any
    /// RectTransform, which Unity's do.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class HorizontalLayoutGroup : LayoutGroup { }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight = -1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class AspectRatioFitter : UIBehaviour { }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused, m_AllSelected;

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get { return m_Focused; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public void ActivateInputField()
        {
            if (m_Focused || !isActiveAndEnabled || !IsInteractable()) return;
            m_Focused = m_AllSelected = true;
            TextEntry.Focus(gameObject);
        }

        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            TextEntry.Release(gameObject);
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        protected override void OnDisable() { DeactivateInputField(); }

        void Update()
        {
            if (m_Focused && TextEntry.Type(() => text, v => text = v, ref m_AllSelected)) DeactivateInputField();
        }
    }

    // Shared by InputField and TMP_InputField. Focus is tied to EventSystem selection: a field that
    // loses focus also gives up the selection, so Select() can focus it again later.
    internal static class TextEntry
    {
        internal static void Focus(GameObject go)
        {
            var es = EventSystem.current;
            if (es.currentSelectedGameObject != go) es.SetSelectedGameObject(go);
        }

        internal static void Release(GameObject go)
        {
            var es = EventSystem.current;
            if (es.currentSelectedGameObject == go) es.SetSelectedGameObject(null);
        }

        // Applies this frame's typed characters; returns true when Return or KeypadEnter went down.
        // Focus selects the whole text, as the engine's fields do, so the first key replaces it.
        internal static bool Type(Func<string> get, Action<string> set, ref bool allSelected)
        {
            foreach (char c in Input.inputString ?? string.Empty)
            {
                if (allSelected && get().Length > 0) set(string.Empty);
                allSelected = false;
                string t = get();
                if (c == '\b') { if (t.Length > 0) set(t.Substring(0, t.Length - 1)); }
                else if (c != '\n' && c != '\r') set(t + c);
            }
            return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);
        }
    }
}
