/*
 * A text-quest view for audio volumes that takes a snapshot of each slider's stored value on Open,
 * writes each slider change straight into the audio settings, and on cancel writes the snapshot
 * back. Apply only navigates back to OptionsView, because the values are already stored. Each
 * option can loop a test clip on its own AudioSource, with only one source playing at a time.
 * Close stops the test sounds, drops the snapshot, turns the default listener off and saves the
 * settings. Typed commands and the apply and cancel buttons lead to the same handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class AudioView : TextQuestView
    {
        [SerializeField]
        public List<AudioOption> controls = new List<AudioOption>();
        public Button applyButton;
        public Button cancelButton;
        public AudioListener defaultListener;

        /// <summary>
        /// Values from the last Open, keyed by setting id. Only CancelSettings reads them, and
        /// Close clears them.
        /// </summary>
        private Dictionary<SettingsUtility.SettingsId, float> cachedValues =
            new Dictionary<SettingsUtility.SettingsId, float>();

        [System.Serializable]
        public class AudioOption
        {
            public OptionsSlider control;
            public AudioSource source;
            public AudioClip clip;
            public Button testButton;
        }

        public override void Open(bool closeOthers = true)
        {
            // Returning early keeps a second Open from adding the same keys again, since
            // Dictionary.Add throws on a duplicate key.
            if (IsOpen)
            {
                return;
            }

            base.Open(closeOthers);

            AudioListener[] listeners = FindObjectsOfType<AudioListener>();
            // Turns on the default listener when no more than one AudioListener is found and it is
            // off, so the test clips have a listener to be heard through.
            if (listeners.Length <= 1 && !defaultListener.enabled)
            {
                defaultListener.enabled = true;
            }

            foreach (AudioOption option in controls)
            {
                // Two options with the same id would make Add throw here.
                cachedValues.Add(option.control.id, GetValue(option.control.id));
            }

            UpdateSliderValues();
        }

        public override void Close()
        {
            if (IsOpen == false)
            {
                return;
            }

            StopTest();
            // Clearing the snapshot lets the next Open add the keys again.
            cachedValues.Clear();
            defaultListener.enabled = false;
            GameSettings.SaveSettings();

            base.Close();
        }

        public override void OnSubmit()
        {
            // The comparison ignores case. Cancel words restore the snapshot before going back,
            // while apply words go back without restoring. Any other text clears the output.
            switch (input.text.ToLower())
            {
                case "c":
                case "cancel":
                case "exit":
                case "q":
                case "quit":
                case "b":
                case "back":
                case "return":
                {
                    CancelSettings();
                    UI.Open<OptionsView>();
                    break;
                }
                case "a":
                case "apply":
                {
                    UI.Open<OptionsView>();
                    break;
                }
                default:
                {
                    OutputText = string.Empty;
                    break;
                }
            }

            input.text = string.Empty;
            StartCoroutine(SelectDelay(true));
        }

        private float GetValue(SettingsUtility.SettingsId id)
        {
            return GameSettings.GetFloat(id, 100f, SettingsUtility.SettingsType.Audio);
        }

        private void SetValue(SettingsUtility.SettingsId id, float value)
        {
            GameSettings.SetFloat(id, value, SettingsUtility.SettingsType.Audio);
            // Every slider change is written and refreshed at once, so volume changes can be heard
            // before apply.
            GameSettings.RefreshAudioSettings();
        }

        private void StartTest(SettingsUtility.SettingsId id)
        {
            // Works as a toggle. Pressing the test for a source that is already playing stops all
            // sources. Otherwise that source plays and every other source stops. Options without a
            // source are skipped.
            foreach (AudioOption option in controls)
            {
                if (option.source == null) continue;
                if (option.control.id == id)
                {
                    if (option.source.isPlaying)
                    {
                        StopTest();
                    }
                    else
                    {
                        option.source.Play();
                    }
                }
                else
                {
                    option.source.Stop();
                }
            }
        }

        private void StopTest()
        {
            foreach (AudioOption option in controls)
            {
                if (option.source != null)
                {
                    option.source.Stop();
                }
            }
        }

        private void CancelSettings()
        {
            foreach (AudioOption option in controls)
            {
                // Depends on Open having filled cachedValues. A missing key makes the indexer
                // throw.
                SetValue(option.control.id, cachedValues[option.control.id]);
            }

            UpdateSliderValues();
        }

        private void OnApplyClicked()
        {
            UI.Open<OptionsView>();
        }

        private void OnCancelClicked()
        {
            CancelSettings();
            UI.Open<OptionsView>();
        }

        private void OnControlUpdated(OptionsControl control, float value)
        {
            SetValue(control.id, value);
        }

        private void UpdateSliderValues()
        {
            foreach (AudioOption option in controls)
            {
                option.control.SetValue(GetValue(option.control.id));
            }
        }

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < controls.Count; i++)
            {
                // The lambda below captures this per-iteration copy. Capturing i, which a for loop
                // shares across iterations, would leave every button seeing the final count.
                int index = i;
                controls[index].control.OnValueChanged += OnControlUpdated;

                if (controls[index].source != null)
                {
                    // Test clips loop until StopTest or a second press stops them. A test button
                    // is wired only when its option has a source.
                    controls[index].source.clip = controls[index].clip;
                    controls[index].source.loop = true;
                    controls[index].testButton.onClick.AddListener(() =>
                    {
                        StartTest(controls[index].control.id);
                    });
                }
            }

            applyButton.onClick.AddListener(OnApplyClicked);
            cancelButton.onClick.AddListener(OnCancelClicked);
        }
    }
}
