/*
 * Gives the option and extras views their button labels and the settings the generic prefab
 * filling leaves unset. ConfigureOptionViews picks one case by the view's runtime type and names
 * each button through Labels, which writes into the "Label" text child that button received when
 * its prefab was built. The audio case also builds one volume slider, test source, clip and test
 * button per channel through AudioControl and adds each set to the view's controls list. Views of
 * any other type pass through unchanged.
 */
#region Using Statements

using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The options views (display, graphics, audio, game) and the extras views (credits, font).
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        static partial void ConfigureOptionViews(GameView view)
        {
            switch (view)
            {
                case OptionsView options:
                    Labels(options.displayButton, "Display", options.graphicsButton, "Graphics", options.audioButton, "Audio",
                        options.gameButton, "Game", options.backButton, "Back");
                    break;
                case DisplayOptionsView display:
                    Labels(display.resolutionButton, "Resolution", display.refreshRateButton, "Refresh Rate", display.frameRateButton, "Frame Rate",
                        display.fullscreenButton, "Full Screen", display.vsyncButton, "VSync", display.applyButton, "Apply", display.cancelButton, "Cancel");
                    // Fill only walks this game's own types, so the Unity ScrollRect behind
                    // contentArea gets no scrollbar; one is made under it here and assigned.
                    display.contentArea.verticalScrollbar = Child<Scrollbar>(display.contentArea.transform, "Scrollbar");
                    display.resolutionsContainer.SetActive(false);
                    display.contentMask.SetActive(false);
                    break;
                case GraphicsOptionsView graphics:
                    Labels(graphics.antiAliasingButton, "Anti-Aliasing", graphics.textureQualityButton, "Texture Quality",
                        graphics.applyButton, "Apply", graphics.cancelButton, "Cancel");
                    // The slider moves in whole steps from its default minimum of 0 up to 16.
                    graphics.anisoSlider.wholeNumbers = true;
                    graphics.anisoSlider.maxValue = 16f;
                    break;
                case AudioView audio:
                    Labels(audio.applyButton, "Apply", audio.cancelButton, "Cancel");
                    audio.defaultListener.enabled = false;
                    // One control per channel, appended to audio.controls in this order; the name
                    // also names the child objects, e.g. "Music Volume" and "Music Test Source".
                    AudioControl(audio, SettingsUtility.SettingsId.AudioVolumeMaster, "Master");
                    AudioControl(audio, SettingsUtility.SettingsId.AudioVolumeMusic, "Music");
                    AudioControl(audio, SettingsUtility.SettingsId.AudioVolumeAmbience, "Ambience");
                    AudioControl(audio, SettingsUtility.SettingsId.AudioVolumeSfx, "SFX");
                    break;
                case GameOptionsView game:
                    Labels(game.toggleRunButton, "Toggle Run", game.toggleCrouchButton, "Toggle Crouch", game.showHintsButton, "Word Hints",
                        game.applyButton, "Apply", game.cancelButton, "Cancel");
                    break;
                case ExtrasView extras:
                    Labels(extras.fontButton, "Font", extras.zorkButton, "Classic", extras.creditsButton, "Credits", extras.backButton, "Back");
                    break;
                case CreditsView credits:
                    Labels(credits.backButton, "Back");
                    break;
                case FontView font:
                    Labels(font.applyButton, "Apply", font.cancelButton, "Cancel");
                    break;
            }
        }

        /// <summary>
        /// One volume slider (0 to 100, like the audio settings) with its test source and a blank clip.
        /// </summary>
        private static void AudioControl(AudioView audio, SettingsUtility.SettingsId id, string name)
        {
            var option = new AudioView.AudioOption();
            option.control = Child<OptionsSlider>(audio.root.transform, name + " Volume");
            option.control.id = id;
            option.control.type = SettingsUtility.SettingsType.Audio;
            // The OptionsSlider and its inner Slider both get a maximum of 100, so the clamped
            // value and the slider range agree on the 0 to 100 scale of the audio settings.
            option.control.clampValues = true;
            option.control.maxValue = 100f;
            option.control.inputFormatting = "0";
            option.control.slider.maxValue = 100f;
            option.source = Child<AudioSource>(audio.root.transform, name + " Test Source");
            // A one-second mono clip: 44100 samples at 44100 Hz, not streamed, with no sample data
            // written to it.
            option.clip = AudioClip.Create(name + " Test", 44100, 1, 44100, false);
            option.testButton = Child<Button>(audio.root.transform, name + " Test");
            // The button reads e.g. "Test Master".
            Labels(option.testButton, "Test " + name);
            audio.controls.Add(option);
        }

        /// <summary>
        /// Sets the label of each button given with its text.
        /// </summary>
        private static void Labels(params object[] buttonsAndTexts)
        {
            // Arguments alternate button and text, so i steps by 2: (b1, "Apply", b2, "Cancel")
            // sets b1 to Apply and b2 to Cancel. Each button needs a TextMeshProUGUI somewhere
            // below it, and inactive children are searched too.
            for (int i = 0; i < buttonsAndTexts.Length; i += 2)
            {
                ((Button)buttonsAndTexts[i]).GetComponentInChildren<TextMeshProUGUI>(true).text = (string)buttonsAndTexts[i + 1];
            }
        }

        #endregion
    }
}
