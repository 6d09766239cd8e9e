/*
 * Presents the display settings (resolution, refresh rate, frame-rate cap, fullscreen and vsync)
 * as buttons and typed commands. Each change is written straight into GameSettings and applied at
 * once through RefreshSettings. Open takes a snapshot of the live values into the cached fields,
 * Cancel writes that snapshot back, Apply keeps the live values, and Close saves whatever is live.
 * A resolution is picked from pooled buttons, one for each distinct width and height, and the pick
 * starts a ten-second coroutine that reverts the change unless the player types 'yes'. isChecking
 * and cancelChecking are shared by that coroutine and OnSubmit, and they decide which typed
 * commands act while the countdown runs.
 */
using System.Collections;
using System.Collections.Generic;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FendaTo.TextQuest {
    public class DisplayOptionsView : TextQuestView {
        public Button resolutionButton;
        public Button refreshRateButton;
        public Button frameRateButton;
        public Button fullscreenButton;
        public Button vsyncButton;
        public Button applyButton;
        public Button cancelButton;

        public TextMeshProUGUI resolutionValueLabel;
        public TextMeshProUGUI refreshRateValueLabel;
        public TextMeshProUGUI frameRateValueLabel;
        public TextMeshProUGUI fullscreenValueLabel;
        public TextMeshProUGUI vsyncValueLabel;

        public ScrollRect contentArea;
        public GameObject mainContainer;
        public GameObject resolutionsContainer;
        public GameObject contentMask;
        public LayoutGroup resolutionsGrid;

        public EventButton buttonPrefab;

        /// <summary>
        /// Each of these private properties reads and writes GameSettings directly, so assigning
        /// one changes the live setting; the view itself stores nothing behind them.
        /// </summary>
        private int ResolutionWidth {
            get { return GameSettings.DisplayResolutionWidth; }
            set { GameSettings.DisplayResolutionWidth = value; }
        }

        private int ResolutionHeight {
            get { return GameSettings.DisplayResolutionHeight; }
            set { GameSettings.DisplayResolutionHeight = value; }
        }

        private int FrameRate {
            get { return GameSettings.FrameRate; }
            set { GameSettings.FrameRate = value; }
        }

        private int RefreshRate {
            get { return GameSettings.DisplayRefresh; }
            set { GameSettings.DisplayRefresh = value; }
        }

        private bool Fullscreen {
            get { return GameSettings.Fullscreen; }
            set { GameSettings.Fullscreen = value; }
        }

        private int Vsync {
            get { return GameSettings.Vsync; }
            set { GameSettings.Vsync = value; }
        }

        /// <summary>
        /// Keyed by width and height, so a size that Screen.resolutions lists more than once (for
        /// example at several refresh rates) gets a single button. HideResolutions recycles every
        /// entry and clears the map.
        /// </summary>
        private Dictionary<Vector2, EventButton> resolutionButtons = new Dictionary<Vector2, EventButton>();

        /// <summary>
        /// Snapshot filled by Open and restored by Cancel; these starting values only matter if
        /// Cancel runs before any Open.
        /// </summary>
        private int cachedFrameRate = 60;
        private int cachedRefreshRate = 60;
        private bool cachedFullscreen = true;
        private int cachedVsync;
        private int cachedResolutionWidth;
        private int cachedResolutionHeight;

        /// <summary>
        /// isChecking stays true while CheckResolutionCoroutine counts down. cancelChecking is set
        /// only by a typed cancel during that countdown and tells the coroutine to stop and revert.
        /// The coroutine resets both to false when it reverts.
        /// </summary>
        private bool isChecking;
        private bool cancelChecking;

        public override void Open(bool closeOthers = true) {
            base.Open(closeOthers);

            // Snapshot of the values active when the view opens; this is what Cancel returns to.
            cachedResolutionWidth = ResolutionWidth;
            cachedResolutionHeight = ResolutionHeight;
            cachedFrameRate = FrameRate;
            cachedRefreshRate = RefreshRate;
            cachedFullscreen = Fullscreen;
            cachedVsync = Vsync;

            resolutionValueLabel.text = string.Format("{0} x {1}", cachedResolutionWidth.ToString(), cachedResolutionHeight.ToString());
            // -1 stands for no frame cap, the same marker OnFrameRateClicked cycles through.
            frameRateValueLabel.text = cachedFrameRate == -1 ? "Unlimited" : string.Format("{0} Locked", cachedFrameRate);
            refreshRateValueLabel.text = cachedRefreshRate.ToString("00.0");
            fullscreenValueLabel.text = cachedFullscreen ? "On" : "Off";
            vsyncValueLabel.text = cachedVsync > 0 ? "On" : "Off";

            // With zero or one supported rate there is nothing to cycle to, so the button is
            // disabled and its texts are greyed. Otherwise the button is enabled and every child
            // graphic except the button's own is set back to white, which undoes a greying left
            // from an earlier Open.
            if (SettingsUtility.SupportedRefreshRates.Length <= 1) {
                refreshRateButton.interactable = false;
                var texts = refreshRateButton.GetComponentsInChildren<TextMeshProUGUI>();
                foreach (var tex in texts) {
                    tex.color = new Color(0.25f, 0.25f, 0.25f, 1);
                }
            }
            else {
                refreshRateButton.interactable = true;
                var mainGraphic = refreshRateButton.GetComponent<UnityEngine.UI.Graphic>();
                var childGraphics = refreshRateButton.GetComponentsInChildren<UnityEngine.UI.Graphic>();
                foreach (var graphic in childGraphics) {
                    if (graphic != mainGraphic) {
                        graphic.color = Color.white;
                    }
                }
            }

            // A value of 1 puts a vertical scrollbar at its top, so the list starts scrolled up
            // each time the view opens.
            contentArea.verticalScrollbar.value = 1;
        }

        public override void Close() {
            // Recycles any open resolution buttons and removes the mask so the next Open starts on
            // the main list. SaveSettings then persists whatever values are live, including
            // changes that were never cancelled.
            if (resolutionsContainer.activeSelf) {
                HideResolutions();
            }

            if (contentMask.activeSelf) {
                contentMask.SetActive(false);
            }

            GameSettings.SaveSettings();
            base.Close();
        }

        /// <summary>
        /// Typed commands are matched in lower case. While a resolution check runs, apply is
        /// ignored, cancel asks the coroutine to revert, and 'yes' clears isChecking so the
        /// coroutine ends without reverting; in each of these cases the countdown text stays. Any
        /// other input clears OutputText only when no check is running.
        /// </summary>
        public override void OnSubmit() {
            switch (input.text.ToLower()) {
                case "a":
                case "apply": {
                    if (isChecking)
                        goto default;

                    UI.Open<OptionsView>();
                    return;
                }
                case "b":
                case "back":
                case "c":
                case "cancel": {
                    if (isChecking) {
                        cancelChecking = true;
                        goto default;
                    }

                    // The snapshot is restored before switching back to the options menu, so
                    // OptionsView opens with the old values already applied.
                    Cancel();
                    UI.Open<OptionsView>();
                    return;
                }
                case "yes": {
                    if (isChecking) {
                        isChecking = false;
                    }
                    break;
                }
                default: {
                    if (!isChecking) {
                        OutputText = string.Empty;
                    }
                    break;
                }
            }

            SelectInput();
        }


        /// <summary>
        /// Writes every snapshotted value back to GameSettings, then reapplies them all with a
        /// single RefreshSettings call.
        /// </summary>
        private void Cancel() {
            ResolutionWidth = cachedResolutionWidth;
            ResolutionHeight = cachedResolutionHeight;
            FrameRate = cachedFrameRate;
            RefreshRate = cachedRefreshRate;
            Fullscreen = cachedFullscreen;
            Vsync = cachedVsync;
            UpdateSettings();
        }

        private void UpdateSettings() {
            GameSettings.RefreshSettings();
        }

        /// <summary>
        /// Hides the main list and fills the grid with one pooled button for each distinct
        /// resolution. Keys already in resolutionButtons are skipped, so a second call adds no
        /// duplicates.
        /// </summary>
        private void ShowResolutions() {
            mainContainer.SetActive(false);
            resolutionsContainer.SetActive(true);

            for (int i = 0; i < Screen.resolutions.Length; i++) {
                var resolution = new Vector2(Screen.resolutions[i].width, Screen.resolutions[i].height);
                if (resolutionButtons.ContainsKey(resolution))
                    continue;

                var button = PoolManager.Request<EventButton>(buttonPrefab, resolutionsGrid.transform);
                button.Label.text = string.Format(">{0} x {1}", resolution.x.ToString(), resolution.y.ToString());
                button.onClickInfo.AddListener(OnResolutionButtonClicked);
                var layoutElement = button.gameObject.GetOrAddComponent<LayoutElement>();
                layoutElement.preferredHeight = 50;

                resolutionButtons[resolution] = button;
            }
        }

        /// <summary>
        /// The listener is removed before recycling so that a pooled button reused elsewhere does
        /// not call back into this view. Clearing the map lets the next ShowResolutions build the
        /// list again.
        /// </summary>
        private void HideResolutions() {
            foreach (var button in resolutionButtons.Values) {
                button.onClickInfo.RemoveListener(OnResolutionButtonClicked);
                PoolManager.Recycle(button.gameObject);
            }

            resolutionButtons.Clear();
            resolutionsContainer.SetActive(false);
            mainContainer.SetActive(true);
        }

        private void OnApplyClicked() {
            UI.Open<OptionsView>();
        }

        private void OnCancelClicked() {
            Cancel();
            UI.Open<OptionsView>();
        }

        /// <summary>
        /// Ignored while a countdown runs, so a second check cannot start on top of the first.
        /// </summary>
        private void OnResolutionClicked() {
            if (!isChecking) {
                ShowResolutions();
            }
        }

        private void OnRefreshRateClicked() {
            int currentIndex = 0;
            // Finds the index of the current rate. If it is not in the list, currentIndex ends at
            // Length, and the wrap check below restarts the cycle at index 0.
            for (int i = 0; i < SettingsUtility.SupportedRefreshRates.Length; i++) {
                if (SettingsUtility.SupportedRefreshRates[i] == RefreshRate)
                    break;

                currentIndex++;
            }
            // Wraps from the last rate to the first. Example with [60, 75, 144] and 144 current:
            // currentIndex is 2, 3 >= 3, so it becomes -1 and index 0 (60) is chosen.
            if (currentIndex + 1 >= SettingsUtility.SupportedRefreshRates.Length)
                currentIndex = -1;

            RefreshRate = SettingsUtility.SupportedRefreshRates[currentIndex + 1];
            refreshRateValueLabel.text = RefreshRate.ToString("0.0");
            UpdateSettings();
        }

        /// <summary>
        /// Steps the cap from 30 to 60 to 120 to unlimited (-1) and back to 30; any other stored
        /// value goes to 60. Example: a stored 90 becomes 60, and the next click gives 120.
        /// </summary>
        private void OnFrameRateClicked() {
            var limit = 60;
            switch (FrameRate) {
                case 30:
                    limit = 60;
                    break;
                case 60:
                    limit = 120;
                    break;
                case 120:
                    limit = -1;
                    break;
                case -1:
                    limit = 30;
                    break;
                default:
                    limit = 60;
                    break;
            }

            FrameRate = limit;
            frameRateValueLabel.text = limit == -1 ? "Unlimited" : string.Format("{0} Locked", limit.ToString());
            UpdateSettings();
        }

        private void OnFullscreenClicked() {
            Fullscreen = !Fullscreen;
            fullscreenValueLabel.text = Fullscreen ? "On" : "Off";
            UpdateSettings();
        }

        private void OnVsyncClicked() {
            // Any nonzero vsync count counts as on, so one click sets it to 0; a stored 2 becomes
            // 0, then 1 on the next click.
            Vsync = Vsync == 0 ? 1 : 0;
            vsyncValueLabel.text = Vsync > 0 ? "On" : "Off";
            UpdateSettings();
        }


        /// <summary>
        /// Finds the resolution key whose button has the same GameObject as the clicked one. If
        /// none matches, result stays zero and the width and height check skips the trial. The
        /// current resolution is read before the coroutine changes it, and the list is hidden
        /// either way.
        /// </summary>
        private void OnResolutionButtonClicked(EventButton button) {
            var result = Vector2.zero;
            foreach (var resolution in resolutionButtons.Keys) {
                if (resolutionButtons[resolution].gameObject == button.gameObject) {
                    result = resolution;
                    break;
                }
            }

            int width = result.x.ToInt();
            int height = result.y.ToInt();
            if (width > 0 && height > 0) {
                StartCoroutine(CheckResolutionCoroutine(result, new Vector2(ResolutionWidth, ResolutionHeight)));
            }
            HideResolutions();
        }

        /// <summary>
        /// Applies the new resolution at once and shows the mask, then counts ten seconds down by
        /// Time.deltaTime, one step per frame, rewriting the prompt each frame. A typed 'yes'
        /// clears isChecking and ends the loop with no revert. A typed cancel or the timer running
        /// out leaves a flag set, so the old resolution is written back and both flags are reset.
        /// </summary>
        private IEnumerator CheckResolutionCoroutine(Vector2 newResolution, Vector2 oldResolution) {
            var t = 10f;
            isChecking = true;

            contentMask.SetActive(true);
            ResolutionWidth = newResolution.x.ToInt();
            ResolutionHeight = newResolution.y.ToInt();
            resolutionValueLabel.text = string.Format("{0} x {1}", newResolution.x.ToString(), newResolution.y.ToString());
            UpdateSettings();

            while (t > 0f) {
                if (!isChecking || cancelChecking) {
                    break;
                }

                // "0" rounds the remaining time, so 9.6 seconds left shows as 10.
                OutputText = string.Format("Type 'Yes' to keep current resolution.\nOtherwise, resolution will reset in <color=red>{0}</color>", t.ToString("0"));
                t -= Time.deltaTime;
                yield return null;
            }

            OutputText = string.Empty;
            contentMask.SetActive(false);
            // Skipped only when 'yes' cleared isChecking and no cancel was requested.
            if (isChecking || cancelChecking) {
                isChecking = false;
                cancelChecking = false;
                ResolutionWidth = oldResolution.x.ToInt();
                ResolutionHeight = oldResolution.y.ToInt();
                resolutionValueLabel.text = string.Format("{0} x {1}", oldResolution.x.ToString(), oldResolution.y.ToString());
                UpdateSettings();
            }
        }

        /// <summary>
        /// The fixed buttons are wired once here; the per-resolution buttons get their listener in
        /// ShowResolutions instead.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            applyButton.onClick.AddListener(OnApplyClicked);
            cancelButton.onClick.AddListener(OnCancelClicked);
            frameRateButton.onClick.AddListener(OnFrameRateClicked);
            resolutionButton.onClick.AddListener(OnResolutionClicked);
            refreshRateButton.onClick.AddListener(OnRefreshRateClicked);
            fullscreenButton.onClick.AddListener(OnFullscreenClicked);
            vsyncButton.onClick.AddListener(OnVsyncClicked);
        }
    }
}
