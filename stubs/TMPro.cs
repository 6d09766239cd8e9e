// Plain stand-in for TextMeshPro (TMPro): text components hold their text, nothing renders;
// TMP_InputField reads typed text like the uGUI InputField stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        public float fontSize = 36f;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public float alpha { get { return color.a; } set { color.a = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused, m_AllSelected;

        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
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
            // Focus is taken at once here, where TextMeshPro's input field takes it on its next
            // update.
            if (m_Focused || !isActiveAndEnabled || !IsInteractable()) return;
            m_Focused = m_AllSelected = true;
            TextEntry.Focus(gameObject);
        }

        /// <summary>
        /// The clearSelection argument is ignored here, where TextMeshPro's field also drops the
        /// text selection when it is true.
        /// </summary>
        public void DeactivateInputField(bool clearSelection = false) { EndEdit(false); }

        void EndEdit(bool submit)
        {
            if (!m_Focused) return;
            m_Focused = false;
            TextEntry.Release(gameObject);
            if (submit) m_OnSubmit.Invoke(m_Text);
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { EndEdit(false); base.OnDeselect(eventData); }
        protected override void OnDisable() { EndEdit(false); }

        void Update()
        {
            if (m_Focused && TextEntry.Type(() => text, v => text = v, ref m_AllSelected)) EndEdit(true);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public string text { get { return m_Text; } set { m_Text = value; } }
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
        }

        public TMP_Text captionText;
        public TMP_Text itemText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public int value
        {
            get { return m_Value; }
            // Changing the value raises no event here, where TextMeshPro's dropdown invokes its
            // onValueChanged.
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Math.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
        }
    }
}
