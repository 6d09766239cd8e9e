/*
 * A text component that shows a slider's value or normalized value with a chosen number of
 * decimals, updating whenever the slider changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FendaTo.Common {
	public class SliderValueLabel : Text {

		public Slider targetSlider;
		public bool normalizedValue;
		[Range(0, 10)] public int decimalAmount = 2;

		void OnSliderValueChanged(float value) {
			float sliderValue = 0f;
			if (normalizedValue) {
				sliderValue = targetSlider.normalizedValue;
			} else {
				sliderValue = targetSlider.value;
			}

			// A decimalAmount of 2 builds "0.00", while 0 leaves "0", which rounds to a whole
			// number.
			string format = "0";
			if (decimalAmount > 0) {
				format = format + ".";
				for (int i = 0; i < decimalAmount; i++) {
					format = format + "0";
				}
			}

			text = sliderValue.ToString(format);
		}

		/// <summary>
		/// Only a slider assigned by Awake is followed, and the text is not set until that slider
		/// first changes.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			if (targetSlider != null) {
				targetSlider.onValueChanged.AddListener(OnSliderValueChanged);
			}
		}

		protected override void OnDestroy() {
			if (targetSlider != null) {
				targetSlider.onValueChanged.RemoveListener(OnSliderValueChanged);
			}
			base.OnDestroy();
		}
	}
}
