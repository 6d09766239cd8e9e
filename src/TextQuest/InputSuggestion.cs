using FendaTo.Common;
using TMPro;
using UnityEngine;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Suggestion based on what the user is typing.
    /// </summary>
    public class InputSuggestion : MonoBehaviour
    {
        public TextMeshProUGUI label;

        public Color highlight = Color.yellow;

        private string Hex
        {
            get { return ColorExtensions.ColorToHex(highlight); }
        }

        /// <summary>
        /// Initializes the suggestion based on the word and the how much input has been typed.
        /// </summary>
        public void Initialize(string word, int charCount)
        {
            // The closing tag goes after the typed characters, so only the part already typed is
            // highlighted. charCount must not be more than word.Length, or Insert throws.
            label.text = string.Format("<color=#{0}>", Hex) + word.Insert(charCount, "</color>");
        }
    }
}
