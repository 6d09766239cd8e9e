/*
 * A slider control that rescales the slider's position by maxValue, shows the result as a whole
 * number in sliderValueLabel and raises OnSliderValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderSelection : ControlSelection
{
    public Text sliderValueLabel;
    public Slider slider;
    public float minValue = 0;
    public float maxValue = 100;

    public delegate void SliderEvent(SliderSelection control, float value);

    public event SliderEvent OnInputValueChanged = (a, b) => { };
    public event SliderEvent OnSliderValueChanged = (a, b) => { };

    public override event DeselectEvent OnDeselect = (a) => { };


    public override void SelectControl()
    {
    }

    public void OnSliderChanged(float value)
    {
        // Reads slider.value rather than the argument. For example, 0.5 with maxValue 100 gives
        // 50, and 0 with minValue 10 gives 10.
        float realValue = Mathf.Max(slider.value * maxValue, minValue);
        sliderValueLabel.text = realValue.ToString("0");
        OnSliderValueChanged(this, realValue);
    }

    private void Awake()
    {
        slider.onValueChanged.AddListener(OnSliderChanged);
    }
}
