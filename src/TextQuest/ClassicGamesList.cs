/*
 * Shows one pooled button for each classic game file and raises GameSelected with that file's path
 * when its button is clicked. RefreshList recycles the current buttons before generating new ones,
 * so repeated refreshes don't stack duplicates. ClearList only recycles.
 */
using System.Collections.Generic;
using FendaTo.Common;
using UnityEngine;
using UnityEngine.Events;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// List interface of available classic custom game files, clicking on one will open it for editing/playing.
    /// </summary>
    public class ClassicGamesList : MonoBehaviour
    {
        public delegate void ListEvent(string path);

        [Tooltip("This will be placed before each generated button's label text.")]
        public string labelPrefix = ">";

        public RectTransform grid;
        public SaveGameButton buttonPrefab;

        private List<SaveGameButton> buttons = new List<SaveGameButton>();
        
        /// <summary>
        /// Starts with an empty delegate so Invoke works even with no subscribers.
        /// </summary>
        public event ListEvent GameSelected = delegate{};

        public void RefreshList()
        {
            RecycleButtons();
            GenerateButtons();
        }

        public void ClearList()
        {
            RecycleButtons();
        }

        private void GenerateButtons()
        {
            List<string> games = CustomContentUtility.ClassicGameFiles;
            
            for (int i = 0; i < games.Count; i++)
            {
                SaveGameButton button = PoolManager.Request(buttonPrefab, grid);

                // Copied into a local so each lambda captures its own path rather than the shared
                // loop index.
                string game = games[i];
                button.onClick.AddListener(() => OnButtonClicked(game));
                // The label is the prefix plus the file name without its extension.
                button.infoLabel.text = labelPrefix + FileManager.GetFileNameWithoutExtention(games[i]);
                
                buttons.Add(button);
            }
        }
        
        private void RecycleButtons()
        {
            for (int i = buttons.Count-1; i >= 0; i--)
            {
                // Listeners are removed before recycling, because a pooled button that is reused
                // would otherwise also fire the old path.
                buttons[i].onClick.RemoveAllListeners();
                PoolManager.Recycle(buttons[i].gameObject);
            }
            
            buttons.Clear();
        }

        private void OnButtonClicked(string path)
        {
            GameSelected.Invoke(path);
        }
    }
}
