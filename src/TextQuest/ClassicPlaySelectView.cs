/*
 * Screen for choosing a classic game to play. The games list is rebuilt each time the screen opens
 * and its buttons are recycled when it closes. A typed back command or the back button returns to
 * the Classic Mode menu.
 */
using FendaTo.Common;
using UnityEngine;
using UnityEngine.Events;

namespace FendaTo.TextQuest
{
    public class ClassicPlaySelectView : TextQuestView
    {
        public ClassicGamesList gamesList;
        public EventButton backButton;

        public string backHint = "Return to Classic Mode's main menu.";
        
        private string cachedHint = string.Empty;

        public override void Open(bool closeOthers = true)
        {
            base.Open(closeOthers);
            
            // Rebuilt after the base open, so the file list is read again on every visit.
            gamesList.RefreshList();
        }

        public override void Close()
        {
            base.Close();
            
            // Clearing returns the list's buttons to the pool while the screen is hidden.
            gamesList.ClearList();
        }

        public override void OnSubmit()
        {
            // Only "b", "back" and "cancel" are recognised, in any letter case.
            switch (input.text.ToLower())
            {
                case "b":
                case "back":
                case "cancel":
                    OnBackClicked();
                    break;
            }
            
            SelectInput(true);
        }

        private void OnGameSelected(string path)
        {
        }
        
        private void OnBackClicked()
        {
            UI.Open<ClassicModeView>();
        }
        
        private void OnBackHover()
        {
            OutputText = backHint;
        }
        
        /// <summary>
        /// Same rule as ClassicModeView: a cached copy of this hint is emptied so that leaving the
        /// button shows nothing.
        /// </summary>
        private void OnBackHoverExit()
        {
            if (cachedHint == backHint)
            {
                cachedHint = string.Empty;
            }
            
            OutputText = cachedHint;
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            // Subscribed once in Awake, so selections are handled for the lifetime of this view.
            gamesList.GameSelected += OnGameSelected;

            backButton.onClick.AddListener(OnBackClicked);
            backButton.onHoverEnter.AddListener(OnBackHover);
            backButton.onHoverExit.AddListener(OnBackHoverExit);
        }
    }
}
