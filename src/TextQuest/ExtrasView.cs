/*
 * Extras menu that can be driven by buttons or by typed commands, both routed to the same private
 * handlers. Open reads two unlock flags from the unlock settings. Each flag makes its button
 * either interactable with a white label or non-interactable with a grey one. The handlers then
 * use that interactable state to choose between opening the target view and printing an unlock
 * hint.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class ExtrasView : TextQuestView
    {
        public Button fontButton;
        public Button zorkButton;
        public Button creditsButton;
        public Button backButton;

        public override void Open(bool closeOthers = true)
        {
            base.Open(closeOthers);
            
            // Check unlocks
            if (GameSettings.GetBool(SettingsUtility.SettingsId.UnlocksFont, false, SettingsUtility.SettingsType.Unlocks))
            {
                fontButton.interactable = true;
                fontButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
            }
            else
            {
                fontButton.interactable = false;
                fontButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;;
            }
            
            if (GameSettings.GetBool(SettingsUtility.SettingsId.UnlocksClassicMode, false, SettingsUtility.SettingsType.Unlocks))
            {
                zorkButton.interactable = true;
                zorkButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
            }
            else
            {
                zorkButton.interactable = false;
                zorkButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;;
            }
        }
        
        public override void OnSubmit() 
        {
            // Matching is on the lower-cased raw text, so 'Credits' matches but ' credits' with a
            // leading space does not.
            switch (input.text.ToLower())
            {
                case "f":
                case "font":
                case "fonts":
                case "font settings":
                    OnFontClicked();
                    break;
                case "z":
                case "zork":
                case "1979 mode":
                case "1979":
                case "classic":
                    OnZorkClicked();
                    break;
                case "c":
                case "credit":
                case "credits":
                    OnCreditsClicked();
                    break;
                case "b":
                case "back":
                case "return":
                    OnBackClicked();
                    break;
                default:
                    // An unknown command also clears any earlier unlock hint.
                    OutputText = string.Empty;
                    break;
            }
            
            // Clears the typed text and refocuses the field for the next command.
            SelectInput();
        }
        
        private void OnFontClicked()
        {
            // Typed commands reach this handler too, so checking interactable keeps a locked
            // option closed even when its name is typed.
            if (fontButton.interactable)
            {
                UI.Open<FontView>();
            }
            else
            {
                OutputText = "This must be unlocked by playing the game.";
            }
        }

        private void OnZorkClicked()
        {
            if (zorkButton.interactable)
            {
                UI.Open<ClassicModeView>();
            }
            else
            {
                OutputText = "This must be unlocked by playing the game.";
            }
        }
        
        private void OnCreditsClicked()
        {
            UI.Open<CreditsView>();
        }

        private void OnBackClicked()
        {
            UI.Open<MainView>();
        }

        /// <summary>
        /// base.Awake must run to keep the placeholder listener; each button then calls the same
        /// handler as its typed command.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            fontButton.onClick.AddListener(OnFontClicked);
            zorkButton.onClick.AddListener(OnZorkClicked);
            creditsButton.onClick.AddListener(OnCreditsClicked);
            backButton.onClick.AddListener(OnBackClicked);
        }
    }
}
