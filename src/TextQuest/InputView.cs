/*
 * Runs the text console where the player types commands. Each submitted line is echoed into a
 * scrolling output label, stored in a history list and handed to Parser. Every change to the input
 * field drives word hints, drawn from Parser and shown as pooled InputSuggestion items. The up and
 * down arrow keys walk the history through the PreviousIndex setter, which clamps the index and
 * copies the chosen entry back into the input field. Opening resets the parser and output only
 * when the view is not already open. Closing clears the history and output, resets the parser with
 * all flags true and clears its dictionary trie.
 */
using System.Collections;
using System.Collections.Generic;
using FendaTo.Common;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// UI for receiving input.
    /// </summary>
    public class InputView : TextQuestView
    {
        public ScrollRect scrollArea;
        public RectTransform suggestionArea;
        public InputSuggestion suggestionPrefab;

        /// <summary>
        /// Upper bound on how many suggestion items GenerateSuggestions shows at once.
        /// </summary>
        public int maxSuggestionCount = 4;

        private int previousIndex;

        private Inventory cachedInventory;

        /// <summary>
        /// Submitted lines in order, oldest first; emptied by Clear.
        /// </summary>
        private readonly List<string> previousInputs = new List<string>();
        
        private readonly List<InputSuggestion> suggestions = new List<InputSuggestion>();

        private Inventory CachedInventory
        {
            // Looked up through Global.Get on first use, and again whenever the cached reference
            // evaluates false.
            get { return cachedInventory ? cachedInventory : (cachedInventory = Global.Get<Inventory>()); }
        }

        private int PreviousIndex
        {
            get { return previousIndex; }
            // Clamps into 0..Count-1, or 0 when the history is empty, then shows the chosen entry.
            // Example with three entries: OnSubmit leaves previousIndex at 3. UpArrow then sets 2
            // and shows the newest line, and DownArrow from there asks for 3 and is clamped back
            // to 2.
            set
            {
                if (value < 0)
                {
                    previousIndex = 0;
                }
                else if (value >= previousInputs.Count - 1)
                {
                    previousIndex = (previousInputs.Count == 0) ? 0 : previousInputs.Count - 1;
                }
                else
                {
                    previousIndex = value;
                }

                if (previousInputs.Count > 0)
                {
                    input.text = previousInputs[previousIndex];
                }
            }
        }

        /// <summary>
        /// Show a list of interactives and start their interactions.
        /// </summary>
        public void OpenFromInteraction(params InteractiveObject[] interactionInfo)
        {
            Open();

            for (int i = 0; i < interactionInfo.Length; i++)
            {
                // Every description after the first is indented by two spaces, and only the last
                // one is followed by a blank line.
                if (i == interactionInfo.Length - 1)
                {
                    ShowSingleText((i == 0 ? string.Empty : "  ") + interactionInfo[i].Description, true);
                }
                else
                {
                    ShowSingleText((i == 0 ? string.Empty : "  ") + interactionInfo[i].Description, false);
                }
                
            }
            
            // Interactions start only after all descriptions have been printed; an empty array
            // just opens the view.
            foreach (var interaction in interactionInfo)
            {
                interaction.StartInteraction();
            }
        }

        /// <summary>
        /// Open the inventory list.
        /// </summary>
        public void OpenInventory()
        {
            Open();
            CachedInventory.DisplayInventory();
        }

        /// <summary>
        /// Open the view and show the help text.
        /// </summary>
        public void OpenHelp()
        {
            Open();
            AddText(GlobalVariables.HelpText);
        }

        public override void Open(bool closeOthers = true)
        {
            if (!IsOpen)
            {
                Parser.ResetParser(false, false, false);
                ClearText();
                base.Open(closeOthers);
            }
        }

        public override void Close()
        {
            if (IsOpen)
            {
                Clear();
                Parser.ResetParser(true, true, true);
                Parser.ClearDictionaryTrie();
                base.Close();
            }
        }

        public void Clear()
        {
            ClearText();
            previousInputs.Clear();
            previousIndex = 0;
        }
        
        public override void OnSubmit()
        {
            var value = input.text;
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Trim();
                ShowSingleText(value, false, true);

                previousInputs.Add(value);
                // Set directly, bypassing the setter, to one past the newest entry. The input
                // field is left unchanged now, and the next UpArrow lands on the line just
                // submitted.
                previousIndex = previousInputs.Count;

                Parser.RecieveInput(value);
                StartCoroutine(SelectDelay(true));
            }
            else
            {
                // Submitting an empty line closes the view, unless a FadeView fade is running; in
                // that case the field is only emptied.
                if (!UI.Get<FadeView>().IsFading)
                {
                    Close();
                }
                else
                {
                    input.text = string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Shows a text on the view's output label.
        /// </summary>
        public void ShowSingleText(string _text, bool _spaceAfter = false, bool _isInput = false, TextColors _textColor = TextColors.Default)
        {
            var text = _text;
            if (_isInput)
            {
                text = text.Insert(0, ">");
            }

            // On Sierra difficulty, rich-text tags are stripped before key bindings are checked
            // and the colour wrapper is added.
            var strippedText = Session.Difficulty == GameDifficulty.Sierra ? text.StripRichText() : text;

            AddText(GlobalVariables.ColorCheck(_textColor) + GlobalVariables.CheckBindings(strippedText) + "</color>");

            if (_spaceAfter)
            {
                AddText(string.Empty);
            }

            StartCoroutine(SelectDelay(true));
        }

        private void AddText(string text)
        {
            // A newline goes in only between lines, so the first line has none;
            // AddText(string.Empty) therefore yields a blank line.
            if (outputLabel.text != string.Empty)
            {
                outputLabel.text += "\n";
            }

            outputLabel.text += text;
            
            StartCoroutine(ScrollDelay());
        }
        
        private void ClearText()
        {
            outputLabel.text = string.Empty;
        }
        
        private void GenerateSuggestions(List<string> words, string word)
        {
            ClearSuggestions();
            
            if (words.Count > maxSuggestionCount)
            {
                var trimmedWords = new List<string>();
                var excessWords = new List<string>();
                for (int i = 0; i < words.Count; i++)
                {
                    // A word whose TrimEnd("s") or TrimEnd("es") form is already kept is set aside
                    // in excessWords, so distinct words fill the slots first.
                    if (trimmedWords.Contains(words[i].TrimEnd("s")) || trimmedWords.Contains(words[i].TrimEnd("es")))
                    {
                        excessWords.Add(words[i]);
                    }
                    else
                    {
                        trimmedWords.Add(words[i]);
                    }
                }

                var index = 0;
                // trimmedWords and excessWords together hold all of words, which is more than
                // maxSuggestionCount, so excessWords always has enough entries to refill up to the
                // limit.
                while (trimmedWords.Count < maxSuggestionCount)
                {
                    trimmedWords.Add(excessWords[index]);
                    index++;
                }

                words = trimmedWords;
            }

            // trimmedWords can still exceed the limit, so only the first maxSuggestionCount
            // entries are shown.
            var count = Mathf.Min(words.Count, maxSuggestionCount);
            for (int i = 0; i < count; i++)
            {
                var suggestion = PoolManager.Request<InputSuggestion>(suggestionPrefab, suggestionArea);
                // word.Length tells the suggestion how many leading characters to wrap in the
                // highlight colour.
                suggestion.Initialize(words[i], word.Length);
                suggestions.Add(suggestion);
            }
        }

        private void ClearSuggestions()
        {
            for (int i = suggestions.Count - 1; i >= 0; i--)
            {
                PoolManager.Recycle(suggestions[i].gameObject);
            }
            
            suggestions.Clear();
        }

        private void CheckSuggestions(string sentence)
        {
            if (GameSettings.GetBool(SettingsUtility.SettingsId.GameShowWordHints, true, SettingsUtility.SettingsType.Game))
            {
                // Takes the text after the last space, or the whole sentence if there is none.
                // Example: "open do" gives index 4 and Substring " do", which trims to "do" and is
                // long enough to look up.
                var lastWordIndex = Mathf.Max(sentence.LastIndexOf(' '), 0);
                var word = sentence.Substring(lastWordIndex).Trim();

                // Empty or single-character words clear the list; when the hint setting is off,
                // the list is left as it is.
                if (word.Length > 1)
                {
                    GenerateSuggestions(Parser.GetSuggestions(word), word);
                }
                else
                {
                    ClearSuggestions();
                }
            }
        }

        private IEnumerator ScrollDelay()
        {
            yield return null;
            // After one frame the position is halved, and after another it is set to 0, the bottom
            // of the ScrollRect, so the newest output line is in view.
            scrollArea.verticalNormalizedPosition = scrollArea.verticalNormalizedPosition / 2f;
            yield return null;
            scrollArea.verticalNormalizedPosition = 0f;
        }

        protected override void Awake()
        {
            base.Awake();
            // Every edit to the input field re-runs the suggestion check.
            input.onValueChanged.AddListener(CheckSuggestions);
        }

        private void Update()
        {
            // Arrow up moves back through the history; arrow down moves forward.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                PreviousIndex--;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                PreviousIndex++;
            }
        }
    }
}
