/*
 * Shows a color editor whose four sliders and four text fields stay in step and tint a preview
 * image. When the user confirms, it reports the chosen color through OnColorSelected; when the
 * user cancels, it raises OnClosed. Open seeds the sliders, fields and preview from a starting
 * color. Awake wires each slider to rewrite its field, and each field, when editing ends, to move
 * its slider. Both paths recompute the preview from the sliders' normalized values, and confirm
 * reads the result back from the preview image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common {
	public class ColorPickerView : GameView {

		public delegate void ColorDelegate(Color color);
		/// <summary>
		/// Both events start with an empty delegate, so raising them with no subscribers does not
		/// throw.
		/// </summary>
		public event ColorDelegate OnColorSelected = delegate{ };

		public delegate void VoidDelegate();
		public event VoidDelegate OnClosed = delegate{ };

		public RawImage colorImage;
		public Slider redSlider;
		public Slider greenSlider;
		public Slider blueSlider;
		public Slider alphaSlider;
		public InputField redValue;
		public InputField greenValue;
		public InputField blueValue;
		public InputField alphaValue;
		public Button confirmButton;
		public Button cancelButton;
		public Texture imageTexture;
		public bool showCursorOnClose = true;
		Color mapColor = Color.white;

		/// <summary>
		/// These overloads default closeOthers to false, unlike the parameterless GameView.Open,
		/// and use imageTexture when no texture is passed.
		/// </summary>
		public void Open(Color color) {
			Open(imageTexture, color, false);
		}
		public void Open(Color color, bool closeOthers) {
			Open(imageTexture, color, closeOthers);
		}
		public void Open(Texture texture, Color color) {
			Open(texture, color, false);
		}
		public void Open(Texture texture, Color color, bool closeOthers) {
			colorImage.texture = texture;
			colorImage.color = color;
			// Sliders take the 0 to 1 color channels as normalized values, but the fields then
			// show each slider's own value. Red, green and blue therefore read as whole numbers in
			// the slider's range, while alpha shows two decimals.
			redSlider.normalizedValue = color.r;
			greenSlider.normalizedValue = color.g;
			blueSlider.normalizedValue = color.b;
			alphaSlider.normalizedValue = color.a;
			redValue.text = redSlider.value.ToInt().ToString("000");
			greenValue.text = greenSlider.value.ToInt().ToString("000");
			blueValue.text = blueSlider.value.ToInt().ToString("000");
			alphaValue.text = alphaSlider.value.ToString("0.00");
			Open(closeOthers);
		}

		/// <summary>
		/// base.Close hides the cursor through UI.HideCursor, so showing it again here must come
		/// after that call.
		/// </summary>
		public override void Close() {
			base.Close();
			if (showCursorOnClose) {
				UI.ShowCursor();
			}
		}

		void UpdateImageColor() {
			// The color is built from normalized values, so it stays within 0 to 1 whatever each
			// slider's min and max are.
			mapColor = new Color(
				redSlider.normalizedValue,
				greenSlider.normalizedValue,
				blueSlider.normalizedValue,
				alphaSlider.normalizedValue);
			colorImage.color = mapColor;
		}

		void OnRedSliderChanged(float value) {
			redValue.text = value.ToInt().ToString("000");
			UpdateImageColor();
		}

		void OnGreenSliderChanged(float value) {
			greenValue.text = value.ToInt().ToString("000");
			UpdateImageColor();
		}

		void OnBlueSliderChanged(float value) {
			blueValue.text = value.ToInt().ToString("000");
			UpdateImageColor();
		}

		void OnAlphaSliderChanged(float value) {
			alphaValue.text = value.ToString("0.00");
			UpdateImageColor();
		}

		/// <summary>
		/// Setting the slider value also raises the slider's onValueChanged. That handler rewrites
		/// this field in the slider's format, so typed text is reformatted once editing ends.
		/// </summary>
		void OnRedValueChanged(string value) {
			redSlider.value = value.ToFloat();
			UpdateImageColor();
		}

		void OnGreenValueChanged(string value) {
			greenSlider.value = value.ToFloat();
			UpdateImageColor();
		}

		void OnBlueValueChanged(string value) {
			blueSlider.value = value.ToFloat();
			UpdateImageColor();
		}

		void OnAlphaValueChanged(string value) {
			alphaSlider.value = value.ToFloat();
			UpdateImageColor();
		}

		/// <summary>
		/// Only confirm raises OnColorSelected and only cancel raises OnClosed; both then close the
		/// view.
		/// </summary>
		void OnConfirmClicked() {
			OnColorSelected(colorImage.color);
			Close();
		}

		void OnCancelClicked() {
			OnClosed();
			Close();
		}

		void Awake() {
			redSlider.onValueChanged.AddListener(OnRedSliderChanged);
			greenSlider.onValueChanged.AddListener(OnGreenSliderChanged);
			blueSlider.onValueChanged.AddListener(OnBlueSliderChanged);
			alphaSlider.onValueChanged.AddListener(OnAlphaSliderChanged);
			redValue.onEndEdit.AddListener(OnRedValueChanged);
			greenValue.onEndEdit.AddListener(OnGreenValueChanged);
			blueValue.onEndEdit.AddListener(OnBlueValueChanged);
			alphaValue.onEndEdit.AddListener(OnAlphaValueChanged);
			confirmButton.onClick.AddListener(OnConfirmClicked);
			cancelButton.onClick.AddListener(OnCancelClicked);
		}
	}
}
