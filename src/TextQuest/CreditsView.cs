/*
 * Credits screen that returns to the extras view through its back button or when any non-empty
 * text is submitted.
 */
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class CreditsView : TextQuestView
    {
        public Button backButton;
        
        public override void OnSubmit()
        {
            // Just go back to extras
            if (string.IsNullOrEmpty(input.text)){ return; }

            // The switch has only a default branch, so every non-empty entry opens ExtrasView,
            // whatever its text.
            switch (input.text.ToLower())
            {
                default:
                    UI.Open<ExtrasView>();
                    break;
            }
        }

        private void OnBackClicked()
        {
            UI.Open<ExtrasView>();
        }
        
        protected override void Awake()
        {
            base.Awake();
            backButton.onClick.AddListener(OnBackClicked);
        }
    }
}
