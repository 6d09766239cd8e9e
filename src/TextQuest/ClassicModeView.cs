/*
 * Classic Mode main menu. Typed commands and button clicks lead to the same three handlers, which
 * open the play-select, create-select or extras view. Hovering a button writes its hint to the
 * output. Leaving a button shows cachedHint, which is first emptied if it holds that button's own
 * hint.
 */
using FendaTo.Common;
using UnityEngine;
using UnityEngine.Events;

namespace FendaTo.TextQuest
{
    public class ClassicModeView : TextQuestView
    {
        public EventButton playButton;
        public EventButton createButton;
        public EventButton quitButton;

        public string playHint = "Play a classic style text-based adventure.";
        public string createHint = "Create or edit a custom text-based adventure.";
        public string quitHint = "Return to the main menu.";
        
        private string cachedHint = string.Empty;

        /// <summary>
        /// Input is lowercased, so "PLAY", "Play" and "p" all match. "continue" and "edit" open the
        /// create screen. Unknown text does nothing.
        /// </summary>
        public override void OnSubmit()
        {
            switch (input.text.ToLower())
            {
                case "p":
                case "play":
                    OnPlayClicked();
                    break;

                case "c":
                case "continue":
                case "edit":
                    OnCreateClicked();
                    break;

                case "q":
                case "quit":
                case "back":
                    OnQuitClicked();
                    break;
            }
            
            // Runs after every submission, whether or not a command matched.
            SelectInput(true);
        }
        
        private void OnPlayClicked()
        {
            UI.Open<ClassicPlaySelectView>();
        }

        private void OnCreateClicked()
        {
            UI.Open<ClassicCreateSelectView>();
        }
        
        private void OnQuitClicked()
        {
            UI.Open<ExtrasView>();
        }

        private void OnPlayHover()
        {
            OutputText = playHint;
        }

        private void OnCreateHover()
        {
            OutputText = createHint;
        }

        private void OnQuitHover()
        {
            OutputText = quitHint;
        }

        /// <summary>
        /// If cachedHint equals this button's hint it is dropped, so leaving the button shows empty
        /// text instead of repeating the hint.
        /// </summary>
        private void OnPlayHoverExit()
        {
            if (cachedHint == playHint)
            {
                cachedHint = string.Empty;
            }
            
            OutputText = cachedHint;
        }

        private void OnCreateHoverExit()
        {
            if (cachedHint == createHint)
            {
                cachedHint = string.Empty;
            }

            OutputText = cachedHint;
        }

        private void OnQuitHoverExit()
        {
            if (cachedHint == quitHint)
            {
                cachedHint = string.Empty;
            }

            OutputText = cachedHint;
        }
        
        /// <summary>
        /// Base setup runs first, then the click, hover-enter and hover-exit listeners are added
        /// once.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            playButton.onClick.AddListener(OnPlayClicked);
            createButton.onClick.AddListener(OnCreateClicked);
            quitButton.onClick.AddListener(OnQuitClicked);

            playButton.onHoverEnter.AddListener(OnPlayHover);
            createButton.onHoverEnter.AddListener(OnCreateHover);
            quitButton.onHoverEnter.AddListener(OnQuitHover);

            playButton.onHoverExit.AddListener(OnPlayHoverExit);
            createButton.onHoverExit.AddListener(OnCreateHoverExit);
            quitButton.onHoverExit.AddListener(OnQuitHoverExit);
        }
    }
}
