/*
 * The options menu, reached through typed commands or buttons. A command is matched without regard
 * to case against groups of aliases that open the display, graphics, audio or game sub-view, or go
 * back. Going back leads to the main menu view in the two menu scenes and to the pause view
 * anywhere else. Both the buttons and the typed commands call the same private handlers, so the
 * two paths behave alike.
 */
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class OptionsView : TextQuestView
    {
        public Button displayButton;
        public Button graphicsButton;
        public Button audioButton;
        public Button gameButton;
        public Button backButton;

        public override void OnSubmit()
        {
            // Empty input returns early, so the output stays as it is and the input is not
            // refocused.
            if (string.IsNullOrEmpty(input.text))
            {
                return;
            }

            string inputValue = input.text;

            switch (inputValue.ToLower())
            {
                case "v":
                case "video":
                case "d":
                case "display":
                case "screen":
                case "resolution":
                    {
                        OnDisplayClicked();
                        break;
                    }
                case "g":
                case "graphic":
                case "graphics":
                    {
                        OnGraphicsClicked();
                        break;
                    }
                // In this view "a" means audio, while in AudioView it means apply.
                case "a":
                case "audio":
                case "music":
                case "sound":
                    {
                        OnAudioClicked();
                        break;
                    }
                case "c":
                case "game":
                case "control":
                case "controls":
                    {
                        OnGameClicked();
                        break;
                    }
                case "options":
                    {
                        OutputText = "Haha... you're already there!";
                        break;
                    }
                case "exit":
                case "q":
                case "quit":
                case "cancel":
                case "b":
                case "back":
                case "return":
                    {
                        OnBackClicked();
                        break;
                    }
                // Unrecognised text clears the output.
                default:
                    {
                        OutputText = string.Empty;
                        break;
                    }
            }

            // Gives focus back to the input for the next command, unless one of the handlers above
            // has opened another view.
            SelectInput(true);
        }

        private void OnDisplayClicked()
        {
            UI.Open<DisplayOptionsView>();
        }

        private void OnGraphicsClicked()
        {
            UI.Open<GraphicsOptionsView>();
        }

        private void OnAudioClicked()
        {
            UI.Open<AudioView>();
        }

        private void OnGameClicked()
        {
            UI.Open<GameOptionsView>();
        }

        private void OnBackClicked()
        {
            // The scene names are compared exactly, and any other scene counts as in-game.
            if (SceneLoader.CurrentSceneName == "Main Menu" || SceneLoader.CurrentSceneName == "Menu Test")
            {
                UI.Open<MainView>();
            }
            else
            {
                UI.Open<PauseView>();
            }
        }

        protected override void Awake()
        {
            // Calls base.Awake before the buttons are wired, so the base view is set up first.
            base.Awake();
            displayButton.onClick.AddListener(OnDisplayClicked);
            graphicsButton.onClick.AddListener(OnGraphicsClicked);
            audioButton.onClick.AddListener(OnAudioClicked);
            gameButton.onClick.AddListener(OnGameClicked);
            backButton.onClick.AddListener(OnBackClicked);
        }
    }
}
