/*
 * Shows the graphics settings (anti-aliasing amount, texture quality and anisotropic filtering
 * level) and writes changes straight into GameSettings. Open takes a snapshot of anti-aliasing,
 * texture quality, texture resolution, anisotropic level and shadow distance, then fills the
 * labels, the slider and the text field. Cancel writes that snapshot back and reapplies it through
 * RefreshSettings, while apply keeps the live values; both return to OptionsView. The anisotropic
 * slider and its text field keep each other in step, and each of them writes Aniso. Close saves
 * settings.
 */
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest {
    public class GraphicsOptionsView : TextQuestView {
        public UnityEngine.UI.Button applyButton;
        public UnityEngine.UI.Button cancelButton;
        public UnityEngine.UI.Button antiAliasingButton;
        public UnityEngine.UI.Button textureQualityButton;

        public Slider antiAliasAmountSlider;
        public Slider shadowSlider;
        public Slider textureResSlider;
        public Slider anisoSlider;

        public TMP_InputField antiAliasAmountInput;
        public TMP_InputField shadowInput;
        public TMP_InputField anisoInput;

        public TextMeshProUGUI antiAliasingValueLabel;
        public TextMeshProUGUI textureQualityValueLabel;
        public TextMeshProUGUI textureResValueLabel;

        /// <summary>
        /// Round-trips the enum through its name string.
        /// </summary>
        private string AaType {
            get { return GameSettings.AntiAliasingType.ToString(); }
            set { GameSettings.AntiAliasingType = value.ToEnum<AntiAliasingType>(); }
        }

        private float AaAmount {
            get { return GameSettings.AntiAliasingAmount; }
            set { GameSettings.AntiAliasingAmount = value; }
        }

        private int TextureQuality {
            get { return GameSettings.GetInt(SettingsUtility.SettingsId.GraphicsTexQuality, 0, SettingsUtility.SettingsType.Graphics); }
            set { GameSettings.SetInt(SettingsUtility.SettingsId.GraphicsTexQuality, value, SettingsUtility.SettingsType.Graphics); }
        }

        /// <summary>
        /// The getter casts the enum to its byte value as a float. The setter converts the float
        /// with ToInt, narrows it to a byte and casts it back to the enum.
        /// </summary>
        private float TextureResolution {
            get { return (byte)GameSettings.TextureResolution; }
            set { GameSettings.TextureResolution = (SubstanceTextureSize)((byte)value.ToInt()); }
        }

        private int Aniso {
            get { return GameSettings.AnisoFiltering; }
            set { GameSettings.AnisoFiltering = value; }
        }

        private float ShadowDistance {
            get { return GameSettings.ShadowDistance; }
            set { GameSettings.ShadowDistance = value; }
        }

        private AntiAliasingType cachedAaType;
        private float cachedAntiAliasing;
        /// <summary>
        /// Snapshot filled by Open and restored by Cancel; these starting values only apply if
        /// Cancel runs before any Open.
        /// </summary>
        private float cachedTexRes = 512f;
        private int cachedTexQuality = 0;
        private float cachedShadowDistance = 100f;
        private int cachedAniso;

        public override void Open(bool closeOthers = true) {
            base.Open(closeOthers);

            cachedAntiAliasing = AaAmount;
            cachedTexQuality = TextureQuality;
            cachedTexRes = TextureResolution;
            cachedAniso = Aniso;
            cachedShadowDistance = ShadowDistance;

            // An amount of 0 shows as Off, otherwise as x followed by the amount; for example, 4
            // gives x4.
            antiAliasingValueLabel.text = cachedAntiAliasing == 0 ? "Off" : "x" + cachedAntiAliasing.ToString();

            // Quality 0 is High, 1 is Medium and 2 is Low; any other stored value is shown as
            // High.
            switch (cachedTexQuality) {
                case 0: {
                    textureQualityValueLabel.text = "High";
                    break;
                }
                case 1: {
                    textureQualityValueLabel.text = "Medium";
                    break;
                }
                case 2: {
                    textureQualityValueLabel.text = "Low";
                    break;
                }
                default: {
                    textureQualityValueLabel.text = "High";
                    break;
                }
            }

            // Setting the slider may raise onValueChanged, which writes the same value back into
            // anisoInput and Aniso.
            anisoSlider.value = Aniso;
            anisoInput.text = Aniso.ToString("0");
        }

        public override void Close() {
            GameSettings.SaveSettings();
            base.Close();
        }

        /// <summary>
        /// Apply returns to the menu and keeps the current values. Back or cancel restores the
        /// snapshot first. Anything else only clears OutputText before the input is selected again.
        /// </summary>
        public override void OnSubmit() {
            var command = input.text;

            switch (command.ToLower()) {
                case "a":
                case "apply": {
                    UI.Open<OptionsView>();
                    return;
                }
                case "b":
                case "back":
                case "c":
                case "cancel": {
                    Cancel();
                    UI.Open<OptionsView>();
                    return;
                }
                default: {
                    OutputText = string.Empty;
                    break;
                }
            }

            SelectInput();
        }

        /// <summary>
        /// Writes each snapshotted value back, then reapplies them all with one RefreshSettings
        /// call.
        /// </summary>
        private void Cancel() {
            AaAmount = cachedAntiAliasing;
            TextureQuality = cachedTexQuality;
            TextureResolution = cachedTexRes;
            Aniso = cachedAniso;
            ShadowDistance = cachedShadowDistance;
            UpdateSettings();
        }

        private void UpdateSettings() {
            GameSettings.RefreshSettings();
        }

        private void OnApplyClicked() {
            UI.Open<OptionsView>();
        }

        private void OnCancelClicked() {
            Cancel();
            UI.Open<OptionsView>();
        }

        private void OnAntiAliasingClicked() {
            var nextValue = 0;
            AaAmount = nextValue;
            antiAliasingValueLabel.text = nextValue == 0 ? "Off" : string.Format("x{0}", nextValue.ToString());
            UpdateSettings();
        }

        /// <summary>
        /// Cycles from High (0) to Medium (1) to Low (2) and back to High; an out-of-range value
        /// resets to High.
        /// </summary>
        private void OnTextureQualityClicked() {
            switch (TextureQuality) {
                case 0: {
                    TextureQuality = 1;
                    textureQualityValueLabel.text = "Medium";
                    break;
                }
                case 1: {
                    TextureQuality = 2;
                    textureQualityValueLabel.text = "Low";
                    break;
                }
                case 2: {
                    TextureQuality = 0;
                    textureQualityValueLabel.text = "High";
                    break;
                }
                default: {
                    TextureQuality = 0;
                    textureQualityValueLabel.text = "High";
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the slider value into the text field, rounded for display, and stores it as the
        /// anisotropic level.
        /// </summary>
        private void OnAnisoSliderChanged(float value) {
            anisoInput.text = value.ToString("0");
            Aniso = value.ToInt();
        }

        /// <summary>
        /// Parses the typed text, clamps it to 0 through 16 and pushes it into the slider. For
        /// example, typing 32 stores 16, and the slider's change event may then rewrite the field
        /// to 16.
        /// </summary>
        private void OnAnisoInputChanged(string value) {
            var number = value.ToFloat();
            number = Mathf.Clamp(number, 0, 16);
            anisoSlider.value = number;
            Aniso = number.ToInt();
        }

        private void OnShadowClicked() {

        }

        /// <summary>
        /// onEndEdit applies the text field only when editing ends, not on every keystroke.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            applyButton.onClick.AddListener(OnApplyClicked);
            cancelButton.onClick.AddListener(OnCancelClicked);
            antiAliasingButton.onClick.AddListener(OnAntiAliasingClicked);
            textureQualityButton.onClick.AddListener(OnTextureQualityClicked);
            anisoSlider.onValueChanged.AddListener(OnAnisoSliderChanged);
            anisoInput.onEndEdit.AddListener(OnAnisoInputChanged);
        }
    }
}
