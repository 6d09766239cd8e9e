/*
 * Lists saved games as pooled SaveGameButton items and lets the player load or delete one by
 * typing or clicking. Opening reads each save file, fills a button from its "session" object and
 * sorts the list newest first with 1-based indices; closing recycles every button. Selection is a
 * small state machine held in currentButton, fileSelected, confirmLoad and confirmDelete. A number
 * or a click selects a save and asks L/D, L or D then asks Y/N, and Y carries out the pending
 * action. Any other command clears the prompt and the selection.
 */
using System.Collections.Generic;
using System.Linq;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// UI for loading a saved game.
    /// </summary>
    public class LoadGameView : TextQuestView
    {
        public Button backButton;
        public RectTransform buttonGrid;
        public SaveGameButton saveButtonPrefab;

        /// <summary>
        /// Save picked by number or click; null when nothing is selected.
        /// </summary>
        private SaveGameButton currentButton;

        private readonly List<SaveGameButton> saveButtons = new List<SaveGameButton>();

        /// <summary>
        /// fileSelected is set together with currentButton. confirmLoad and confirmDelete are never
        /// both true, since setting one clears the other.
        /// </summary>
        private bool fileSelected;
        private bool confirmLoad;
        private bool confirmDelete;

        public override void Open(bool closeOthers = true)
        {
            Open(true, closeOthers);
        }

        public void Open(bool showBackButton, bool closeOthers = true)
        {
            // When showBackButton is false the button is hidden. Typed "b" or "back" is then
            // ignored too, because OnSubmit checks the button's active state.
            if (!showBackButton)
            {
                backButton.gameObject.SetActive(false);
            }
            else
            {
                backButton.gameObject.SetActive(true);
            }

            // Selection is reset and the buttons rebuilt on every call, before base.Open.
            ResetSelection();
            
            GenerateButtons();

            OutputText = string.Empty;
            base.Open(closeOthers);
        }

        public override void Close()
        {
            OutputText = string.Empty;
            input.text = string.Empty;
            RecycleButtons();
            base.Close();
        }

        public override void OnSubmit()
        {
            var value = input.text;
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Trim();

                // Any value whose ToInt result is 0 falls through to the command switch.
                var index = value.ToInt();

                if (index != 0)
                {
                    // A number never reaches the reset below; CheckSaveGame sets or clears the
                    // selection itself.
                    CheckSaveGame(index);
                }
                else
                {
                    var awaitingConfirmation = false;

                    switch (value.ToLower())
                    {
                        case "b":
                        case "back":
                            if (backButton.gameObject.activeSelf)
                            {
                                OnBackButtonClicked();
                            }
                            break;
                        case "l":
                        case "load":
                            // When a file is selected, the last of L or D typed is the one Y answers.
                            if ((fileSelected && !confirmLoad) || (fileSelected && !confirmDelete))
                            {
                                confirmLoad = true;
                                confirmDelete = false;
                                OutputText = string.Format("Load {0} - {1}? Y/N", currentButton.Name, currentButton.Level);
                                awaitingConfirmation = true;
                            }
                            break;
                        case "d":
                        case "delete":
                            if ((fileSelected && !confirmLoad) || (fileSelected && !confirmDelete))
                            {
                                confirmDelete = true;
                                confirmLoad = false;
                                OutputText = GlobalVariables.ColorCheck(TextColors.Red) + string.Format("Delete {0} - {1}? Y/N</color>", currentButton.Name, currentButton.Level);
                                awaitingConfirmation = true;
                            }
                            break;
                        case "y":
                        case "yes":
                            if (fileSelected)
                            {
                                if (confirmLoad)
                                {
                                    LoadGame(currentButton);
                                }
                                else if (confirmDelete)
                                {
                                    DeleteGame(currentButton);
                                }
                            }
                            break;
                    }

                    // Any command that did not just raise a Y/N prompt ends the current selection,
                    // including Y itself, N and unknown words. Example: "2" selects save 2, "l"
                    // asks to load, and "n" clears everything.
                    if (!awaitingConfirmation)
                    {
                        OutputText = string.Empty;
                        ResetSelection();
                    }
                }

                StartCoroutine(SelectDelay(true));
            }
        }
        
        private void CheckSaveGame(int saveIndex)
        {
            // Matched against the 1-based Index assigned in SortButtons; a number with no matching
            // save clears the prompt and selection.
            var saveButton = saveButtons.FirstOrDefault(sb => sb.Index == saveIndex);
            if (saveButton == null)
            {
                OutputText = string.Empty;
                ResetSelection();
                return;
            }

            currentButton = saveButton;
            fileSelected = true;
            OutputText = ">Load or " + GlobalVariables.ColorCheck(TextColors.Red) + "Delete</color> " + saveButton.Name + " - " + saveButton.Level + "? L/D";
        }

        private void LoadGame(SaveGameButton saveButton)
        {
            // The session is loaded before the scene, so Session.Level and Session.Spawn refer to
            // the chosen save.
            Session.LoadSession(saveButton.SaveFilePath);
            RecycleButtons();
            TextQuestSceneLoader.LoadScene(Session.Level, Session.Spawn, false, true);
            // Close recycles again, but the list is already empty, so no button is recycled twice.
            Close();
        }

        private void DeleteGame(SaveGameButton saveButton)
        {
            FileManager.Delete(saveButton.SaveFilePath);
            saveButtons.Remove(saveButton);
            PoolManager.Recycle(saveButton.gameObject);
            // Re-sorting renumbers the remaining saves: with saves 1 to 3, deleting 2 leaves two
            // saves numbered 1 and 2. OnSubmit resets the selection afterwards.
            SortButtons();
        }

        private void OnSaveButtonClicked(EventButton button)
        {
            // Clicking gives the same prompt and state as typing the save's number.
            currentButton = button.GetComponent<SaveGameButton>();
            fileSelected = true;
            OutputText = ">Load or " + GlobalVariables.ColorCheck(TextColors.Red) + "Delete </color>" + currentButton.Name + " - " + currentButton.Level + "? L/D";
        }

        private void OnBackButtonClicked()
        {
            ResetSelection();
            // A current level of None is treated the same as the main menu, so Back returns to
            // MainView.
            if (TextQuestSceneLoader.CurrentLevel == LevelId.MainMenu || TextQuestSceneLoader.CurrentLevel == LevelId.None)
            {
                UI.Open<MainView>();
            }
            else
            {
                UI.Open<PauseView>();
            }
        }

        private void GenerateButtons()
        {
            var files = SessionUtility.SaveFiles;
            foreach (string filePath in files)
            {
                var saveButton = PoolManager.Request<SaveGameButton>(saveButtonPrefab, buttonGrid.transform);

                // Each file is read with ReadEncryptedFile and parsed as JSON; the fields come
                // from its "session" object.
                var session = JsonParser.Parse(FileManager.ReadEncryptedFile(filePath)).GetObject("session");
                var name = session.GetStringValue("name");
                var favoriteColor = session.GetStringValue("favorite-color");
                var difficulty = session.GetStringValue("difficulty");
                var level = session.GetStringValue("level");
                
                saveButton.SaveFilePath = filePath;
                // Any path containing "autosave" is shown as Autosave instead of the stored name.
                saveButton.Name = filePath.Contains("autosave") ? "Autosave" : name;
                saveButton.Color = favoriteColor;
                saveButton.Difficulty = difficulty;
                saveButton.Level = level;
                // The file's write time, not a value stored in the save, decides the sort order.
                saveButton.Date = FileManager.GetFileWriteTime(filePath);

                saveButtons.Add(saveButton);

                // RecycleButtons removes this listener again before the button goes back to the
                // pool.
                saveButton.onClickInfo.AddListener(OnSaveButtonClicked);
            }
            
            SortButtons();
        }

        private void RecycleButtons()
        {
            foreach (var saveButton in saveButtons)
            {
                saveButton.onClickInfo.RemoveListener(OnSaveButtonClicked);
                PoolManager.Recycle(saveButton.gameObject);
            }

            saveButtons.Clear();
        }

        private void SortButtons()
        {
            // Sorted ascending by Date and then reversed, so the newest save comes first.
            saveButtons.Sort(delegate(SaveGameButton x, SaveGameButton y)
            {
                return x.Date.CompareTo(y.Date);
            });

            saveButtons.Reverse();

            for (int i = 0; i < saveButtons.Count; i++)
            {
                // Moving each button to the end in list order makes the on-screen order match the
                // list.
                saveButtons[i].transform.SetAsLastSibling();
            }

            for (int i = 0; i < saveButtons.Count; i++)
            {
                string start = string.Empty;

                switch (saveButtons[i].Difficulty)
                {
                    case "Normal":
                    // Any difficulty other than "Sierra" gets the yellow index color.
                    default:
                        start = GlobalVariables.ColorCheck(TextColors.Yellow);
                        break;
                    case "Sierra":
                        start = GlobalVariables.ColorCheck(TextColors.Red);
                        break;
                }

                // Indices start at 1, so a typed 0 never matches a save and stays on the command
                // path.
                saveButtons[i].Index = i + 1;
                // The label reads ">[n] name - level". The index is coloured by difficulty, and
                // the name by the save's favourite colour converted with ToEnum.
                saveButtons[i].infoLabel.text = string.Format(">[{0}] {1} - {2}", start + saveButtons[i].Index + "</color>", GlobalVariables.ColorCheck(saveButtons[i].Color.ToEnum<TextColors>()) + saveButtons[i].Name + "</color>", saveButtons[i].Level);
                saveButtons[i].timeLabel.text = "    " + saveButtons[i].Date.ToString();
            }
        }

        private void ResetSelection()
        {
            currentButton = null;
            fileSelected = false;
            confirmLoad = false;
            confirmDelete = false;
        }

        protected override void Awake()
        {
            base.Awake();
            // Clicking Back runs the same handler as typing "b".
            backButton.onClick.AddListener(OnBackButtonClicked);
        }
    }
}
