/*
 * OptionsControl tags a component with a setting id and type. OptionsSlider keeps a slider and a
 * text field in step, with optional clamping to minValue..maxValue and formatting by
 * inputFormatting. User changes from either widget raise OnValueChanged, and SetValue updates both
 * widgets from code without raising it.
 */
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class OptionsControl : MonoBehaviour
    {
        public SettingsUtility.SettingsId id;
        public SettingsUtility.SettingsType type;
    }

    public class OptionsSlider : OptionsControl
    {
        public Slider slider;
        public InputField input;
        /// <summary>
        /// minValue and maxValue only take effect when clampValues is true.
        /// </summary>
        public bool clampValues = false;
        public float minValue = 0f;
        public float maxValue = 1f;
        public string inputFormatting = "0.00";

        public delegate void SliderDelegate(OptionsControl control, float value);

        public event SliderDelegate OnValueChanged = (a, b) => { };

        /// <summary>
        /// Sets the display from code and raises no OnValueChanged.
        /// </summary>
        public void SetValue(float value)
        {
            if (clampValues)
            {
                value = Mathf.Clamp(value, minValue, maxValue);
            }

            input.text = value.ToString(inputFormatting);
            // Removing the listener keeps the slider's own change notification from reaching
            // OnSliderChanged, and through it OnValueChanged, while the value is set from code.
            // The listener is added back afterwards.
            slider.onValueChanged.RemoveListener(OnSliderChanged);
            slider.value = value;
            slider.onValueChanged.AddListener(OnSliderChanged);
        }

        private void OnSliderChanged(float value)
        {
            if (clampValues)
            {
                value = Mathf.Clamp(value, minValue, maxValue);
            }

            // Mirrors the slider's value, clamped, into the text field.
            input.text = value.ToString(inputFormatting);
            OnValueChanged(this, value);
        }

        private void OnInputChanged(string rawValue)
        {
            // Runs when editing ends. For example, "1.5" with clamping on and the default 0..1
            // range becomes 1, shown as "1.00", and the slider is moved to match.
            float value = rawValue.ToFloat();
            if (clampValues)
            {
                value = Mathf.Clamp(value, minValue, maxValue);
            }

            input.text = value.ToString(inputFormatting);
            slider.value = value;
            OnValueChanged(this, value);
        }

        private void Awake()
        {
            slider.onValueChanged.AddListener(OnSliderChanged);
            input.onEndEdit.AddListener(OnInputChanged);
        }
    }
}
