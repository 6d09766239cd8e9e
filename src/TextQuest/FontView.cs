/*
 * Font settings view whose typed submissions are ignored, since OnSubmit does nothing.
 */
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    public class FontView : TextQuestView
    {
        public Button applyButton;
        public Button cancelButton;

        public override void OnSubmit()
        {
        }
    }
}
