/*
 * Dialog that collects a new game's name, creator, type and optional save path. It builds a
 * baseInfo JSON object from them and passes it to ClassicCreateView.Open, which writes the game
 * file and loads it. The path is chosen in the shared FileSaveView, whose OnSave callback only
 * applies while this dialog is open. Open resets every input each time.
 */
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    public class CustomNewGameDialogueView : GameView
    {
        public TMP_InputField gameNameInput;
        public TMP_InputField creatorNameInput;
        public TMP_Dropdown gameTypeDropdown;
        public Button savePathButton;
        public Button createButton;
        public Button cancelButton;
        
        public string defaultGameName = "Custom Game";
        public string defaultCreatorName = string.Empty;
        public string defaultGameType = "Classic";
        public string defaultSavePath = string.Empty;
        
        private string savePath = string.Empty;
        
        /// <summary>
        /// Dropdown index 0 gives ".ctba"; any later index gives ".gtba".
        /// </summary>
        private string DefaultSaveExtension { get { return gameTypeDropdown.value > 0 ? ".gtba" : ".ctba"; } }

        public override void Open(bool closeOthers)
        {
            base.Open(closeOthers);
            
            // Inputs are cleared, not filled with defaults; OnCreateClick substitutes the defaults
            // for empty fields.
            gameNameInput.text = string.Empty;
            creatorNameInput.text = string.Empty;
            gameTypeDropdown.value = 0;
            gameTypeDropdown.RefreshShownValue();
            savePath = string.Empty;

            // Grey marks the path as unset; OnSavePathSet turns the label white once a path
            // arrives.
            savePathButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        }

        private void OnSavePathSet(string path)
        {
            Debug.Log(path);
            if (IsOpen)
            {
                savePath = path;

                // Drops as many leading characters as CustomPath has; for example, CustomPath +
                // "Games/A.ctba" shows as "Games/A.ctba".
                savePathButton.GetComponentInChildren<TextMeshProUGUI>().text = savePath.Substring(FileManager.CustomPath.Length);
                savePathButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
            }
        }
        
        private void OnSavePathClick()
        {
            // The current extension is passed both as the default and as the only allowed filter.
            UI.Get<FileSaveView>().Open(DefaultSaveExtension, new [] {DefaultSaveExtension}, false);
        }

        private void OnCreateClick()
        {
            JsonObject baseInfo = new JsonObject();
            // Empty inputs fall back to the default name and creator.
            baseInfo.Add("game-name", !gameNameInput.text.IsNullOrEmpty() ? gameNameInput.text : defaultGameName);
            baseInfo.Add("game-creator", !creatorNameInput.text.IsNullOrEmpty() ? creatorNameInput.text : defaultCreatorName);
            // The type is the chosen option's text and must parse as a CustomGameType.
            baseInfo.Add("game-type", gameTypeDropdown.options[gameTypeDropdown.value].text);
            // Without a chosen path the game's name goes under CustomPath, e.g. "Custom
            // Game.ctba", which replaces any earlier file of that name.
            baseInfo.Add("game-path", !savePath.IsNullOrEmpty() ? savePath : FileManager.CustomPath + baseInfo.GetStringValue("game-name") + DefaultSaveExtension);

            // The dialog closes before the editor opens; the editor's Open writes the file at
            // game-path.
            Close();
            UI.Get<ClassicCreateView>().Open(baseInfo);
        }

        private void OnCancelClick()
        {
            UI.Open<ClassicCreateSelectView>();
        }
        
        private void Awake()
        {
            savePathButton.onClick.AddListener(OnSavePathClick);
            createButton.onClick.AddListener(OnCreateClick);
            cancelButton.onClick.AddListener(OnCancelClick);
            
            // Subscribed once in Awake; the IsOpen check ignores saves made for other views.
            UI.Get<FileSaveView>().OnSave += OnSavePathSet;
        }
    }
}
