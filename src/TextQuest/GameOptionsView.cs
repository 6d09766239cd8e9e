/*
 * Lets the player flip three boolean gameplay settings (toggle run, toggle crouch and word hints)
 * by clicking or by typing. Each flip is written straight into GameSettings under the Game
 * settings type, and the check images are redrawn from the stored values. Open takes a snapshot of
 * the three values. Cancel writes that snapshot back, apply keeps the current values, and both
 * return to OptionsView. Hovering a toggle button shows its hint in OutputText, and leaving the
 * button clears it. Close saves settings.
 */
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest {
    public class GameOptionsView : TextQuestView {
        public EventButton toggleRunButton;
        public EventButton toggleCrouchButton;
        public EventButton showHintsButton;
        public EventButton applyButton;
        public EventButton cancelButton;

        public Image runToggle;
        public Image crouchToggle;
        public Image showHintsToggle;

        public string runHint = "If false, the run button must be held down to run.";
        public string crouchHint = "If false, the crouch button must be held down to stay crouched.";
        public string showHintsHint = "Show word suggestions as letters are typed when interacting with objects.";

        /// <summary>
        /// Each property reads and writes GameSettings by id and falls back to true when nothing is
        /// stored.
        /// </summary>
        private bool ToggleRun {
            get { return GameSettings.GetBool(SettingsUtility.SettingsId.GameToggleRun, true, SettingsUtility.SettingsType.Game); }
            set { GameSettings.SetBool(SettingsUtility.SettingsId.GameToggleRun, value, SettingsUtility.SettingsType.Game); }
        }

        private bool ToggleCrouch {
            get { return GameSettings.GetBool(SettingsUtility.SettingsId.GameToggleCrouch, true, SettingsUtility.SettingsType.Game); }
            set { GameSettings.SetBool(SettingsUtility.SettingsId.GameToggleCrouch, value, SettingsUtility.SettingsType.Game); }
        }

        private bool ShowWordHints {
            get { return GameSettings.GetBool(SettingsUtility.SettingsId.GameShowWordHints, true, SettingsUtility.SettingsType.Game); }
            set { GameSettings.SetBool(SettingsUtility.SettingsId.GameShowWordHints, value, SettingsUtility.SettingsType.Game); }
        }

        /// <summary>
        /// Snapshot filled by Open and written back by OnCancelClicked.
        /// </summary>
        private bool cachedRun = true;
        private bool cachedCrouch = true;
        private bool cachedHints = true;

        public override void Open(bool closeOthers = true) {
            base.Open(closeOthers);
            cachedRun = ToggleRun;
            cachedCrouch = ToggleCrouch;
            cachedHints = ShowWordHints;
            RefreshSettings();
        }

        public override void Close() {
            GameSettings.SaveSettings();
            base.Close();
        }

        /// <summary>
        /// Empty input returns before SelectInput. Text that matches no case falls through and does
        /// nothing. Matching uses the lower-cased text, so 'Run' and 'RUN' both toggle run.
        /// </summary>
        public override void OnSubmit() {
            if (input.text.IsNullOrEmpty())
                return;

            switch (input.text.ToLower()) {
                case "r":
                case "run":
                case "toggle run":
                    OnRunClicked();
                    break;

                case "t":
                case "crouch":
                case "toggle crouch":
                    OnCrouchClicked();
                    break;

                case "w":
                case "word hint":
                case "word hints":
                    OnHintClicked();
                    break;

                case "a":
                case "apply": {
                    OnApplyClicked();
                    break;
                }
                case "c":
                case "cancel":
                case "back":
                case "quit": {
                    OnCancelClicked();
                    break;
                }
            }
            SelectInput();
        }

        /// <summary>
        /// Each check image is shown only while its setting is true. Every toggle calls this after
        /// writing, so the images follow the stored values rather than a local copy.
        /// </summary>
        private void RefreshSettings() {
            runToggle.enabled = ToggleRun;
            crouchToggle.enabled = ToggleCrouch;
            showHintsToggle.enabled = ShowWordHints;
        }

        private void OnApplyClicked() {
            UI.Open<OptionsView>();
        }

        /// <summary>
        /// Writes the three snapshot values back before returning to the options menu.
        /// </summary>
        private void OnCancelClicked() {
            ToggleRun = cachedRun;
            ToggleCrouch = cachedCrouch;
            ShowWordHints = cachedHints;
            UI.Open<OptionsView>();
        }

        private void OnRunClicked() {
            ToggleRun = !ToggleRun;
            RefreshSettings();
        }

        private void OnRunHover() {
            OutputText = runHint;
        }

        private void OnCrouchClicked() {
            ToggleCrouch = !ToggleCrouch;
            RefreshSettings();
        }

        private void OnCrouchHover() {
            OutputText = crouchHint;
        }

        private void OnHintClicked() {
            ShowWordHints = !ShowWordHints;
            RefreshSettings();
        }

        private void OnHintHover() {
            OutputText = showHintsHint;
        }

        private void OnHoverExit() {
            OutputText = string.Empty;
        }

        /// <summary>
        /// Each toggle button gets a click listener, a hover-enter listener and a hover-exit
        /// listener; all three buttons share OnHoverExit.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            toggleRunButton.onClick.AddListener(OnRunClicked);
            toggleRunButton.onHoverEnter.AddListener(OnRunHover);
            toggleRunButton.onHoverExit.AddListener(OnHoverExit);

            toggleCrouchButton.onClick.AddListener(OnCrouchClicked);
            toggleCrouchButton.onHoverEnter.AddListener(OnCrouchHover);
            toggleCrouchButton.onHoverExit.AddListener(OnHoverExit);

            showHintsButton.onClick.AddListener(OnHintClicked);
            showHintsButton.onHoverEnter.AddListener(OnHintHover);
            showHintsButton.onHoverExit.AddListener(OnHoverExit);

            applyButton.onClick.AddListener(OnApplyClicked);
            cancelButton.onClick.AddListener(OnCancelClicked);
        }
    }
}
