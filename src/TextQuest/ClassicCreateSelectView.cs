/*
 * Lists saved custom games and offers New and Back actions, either as buttons or as typed
 * commands. Opening the view refreshes the games list and closing it clears the list. Picking a
 * game passes its path to ClassicCreateView. Hovering a button writes its hint to the output text,
 * and leaving the button restores cachedHint.
 */
using FendaTo.Common;
using TMPro;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class ClassicCreateSelectView : TextQuestView
    {
        public ClassicGamesList gamesList;
        public SaveGameButton buttonPrefab;
        public EventButton newButton;
        public EventButton backButton;

        public string newHint = "Create a custom text-based adventure from scratch.";
        public string backHint = "Return to Classic Mode's main menu.";

        /// <summary>
        /// Text restored on hover exit. Only the two exit handlers write it, and they only ever set
        /// it to empty.
        /// </summary>
        private string cachedHint = string.Empty;

        public override void Open(bool closeOthers = true)
        {
            base.Open(closeOthers);
            gamesList.RefreshList();
        }

        public override void Close()
        {
            base.Close();
            gamesList.ClearList();
        }

        public override void OnSubmit()
        {
            // Input is lowercased, so "Back" and "BACK" both match. Text matching neither set of
            // commands changes nothing, and the input is reselected in every case.
            switch (input.text.ToLower())
            {
                case "b":
                case "back":
                case "cancel":
                    OnBackClicked();
                    break;
                case "n":
                case "new":
                case "new game":
                    OnNewClicked();
                    break;
            }
            SelectInput(true);
        }

        private void OnGameSelected(string path)
        {
            UI.Get<ClassicCreateView>().Open(path);
        }

        private void OnBackClicked()
        {
            UI.Open<ClassicModeView>();
        }

        private void OnBackHover()
        {
            OutputText = backHint;
        }

        private void OnBackHoverExit()
        {
            // Cleared first when it still holds this hint, so leaving the button doesn't put the
            // hover text back.
            if (cachedHint == backHint)
            {
                cachedHint = string.Empty;
            }
            OutputText = cachedHint;
        }

        private void OnNewClicked()
        {
            UI.Open<CustomNewGameDialogueView>();
        }

        private void OnNewHover()
        {
            OutputText = newHint;
        }

        private void OnNewHoverExit()
        {
            if (cachedHint == newHint)
            {
                cachedHint = string.Empty;
            }
            OutputText = cachedHint;
        }

        /// <summary>
        /// Listeners are added here rather than in Open, so opening the view again doesn't stack
        /// handlers.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            gamesList.GameSelected += OnGameSelected;
            newButton.onClick.AddListener(OnNewClicked);
            newButton.onHoverEnter.AddListener(OnNewHover);
            newButton.onHoverExit.AddListener(OnNewHoverExit);
            backButton.onClick.AddListener(OnBackClicked);
            backButton.onHoverEnter.AddListener(OnBackHover);
            backButton.onHoverExit.AddListener(OnBackHoverExit);
        }
    }
}
