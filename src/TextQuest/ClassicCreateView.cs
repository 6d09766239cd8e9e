/*
 * Editor screen for one custom classic game. It holds a CustomGame in memory that is tied to a
 * file path on disk. Both Open overloads end by reading that file back through OnLoadClicked, so
 * the JSON overload first writes a fresh game to the path. Hovering a control shows its hint in
 * infoLabel, and leaving any control puts cachedHint back. Saving goes through the shared
 * FileSaveView: its OnSave event, subscribed in Awake, writes the game to the chosen path only
 * while this view is open.
 */
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    public class ClassicCreateView : GameView
    {
        /// <summary>
        /// The game being edited. Every load replaces it completely, so edits since the last write
        /// are lost when Load is clicked.
        /// </summary>
        public CustomGame gameInfo;
        public TextMeshProUGUI titleLabel;
        public TextMeshProUGUI infoLabel;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI roomLabel;
        public TextMeshProUGUI objectsLabel;
        public TextMeshProUGUI itemsLabel;
        public TextMeshProUGUI variablesLabel;

        public EventButton playButton;
        public EventButton mapButton;
        public EventButton settingsButton;
        public EventButton saveButton;
        public EventButton loadButton;
        public EventButton backButton;

        public EventToggle autosaveToggle;

        /// <summary>
        /// Hint strings written into infoLabel while the matching control is hovered.
        /// </summary>
        public string playHint = "Test your custom text-based adventure!";
        public string mapHint = "View the current map of your custom game and add or remove rooms and objects.";
        public string settingsHint = "Adjust the settings and variables for your custom game.";
        public string saveHint = "Save your changes.";
        public string loadHint = "Restore your custom game to the last time you saved.";
        public string autosaveHint = "Save your changes automatically as you make them.";
        public string backHint = "Return to the Classic Mode main menu.";

        /// <summary>
        /// Text infoLabel returns to whenever any hovered control is left; it starts empty.
        /// </summary>
        private string cachedHint = string.Empty;
        /// <summary>
        /// File that loads read from and that the FileSaveView callback writes to; Open(string) and
        /// OnSavePathSet set it.
        /// </summary>
        private string gamePath = string.Empty;

        /// <summary>
        /// baseInfo must carry the string keys game-name, game-creator, game-type and game-path.
        /// </summary>
        public void Open(JsonObject baseInfo, bool closeOthers = true)
        {
            // Starting from the default classic game info resets every field the next lines don't
            // set, so nothing from a previously edited game carries over.
            gameInfo.FromJson(CustomContentUtility.DefaultClassicGameInfo);
            gameInfo.gameName = baseInfo.GetStringValue("game-name");
            gameInfo.gameCreator = baseInfo.GetStringValue("game-creator");
            // The type text is converted with ToEnum, so it has to match a CustomGameType name.
            gameInfo.gameType = baseInfo.GetStringValue("game-type").ToEnum<CustomGameType>();
            
            // The write has to come first because the path overload below reads the game back from
            // this same file.
            FileManager.WriteFile(gameInfo.ToJson().ToFormattedString(), baseInfo.GetStringValue("game-path"));
            
            Open(baseInfo.GetStringValue("game-path"), closeOthers);
            titleLabel.text = gameInfo.gameName;
        }

        /// <summary>
        /// Opens the view and loads the game from path, which must name a readable file holding
        /// game JSON.
        /// </summary>
        public void Open(string path, bool closeOthers = true)
        {
            base.Open(closeOthers);
            gamePath = path;
            OnLoadClicked();
        }

        private void OnPlayClicked()
        {
        }

        private void OnPlayHover()
        {
            infoLabel.text = playHint;
        }

        private void OnMapClicked()
        {
            // The map view gets a JSON snapshot of the game and is opened without closing this
            // editor.
            UI.Get<CustomGameMapView>().Open(gameInfo.ToJson(), false);
        }

        private void OnMapHover()
        {
            infoLabel.text = mapHint;
        }
        
        private void OnSettingsClicked()
        {
        }

        private void OnSettingsHover()
        {
            infoLabel.text = settingsHint;
        }

        private void OnSaveClicked()
        {
            // Only opens the file dialog; the actual write happens in OnSavePathSet once the
            // dialog reports a path.
            UI.Open<FileSaveView>(closeOthers: false);
        }

        private void OnSaveHover()
        {
            infoLabel.text = saveHint;
        }

        /// <summary>
        /// FileSaveView is shared, so its saves are only taken as this game's file while the
        /// editor is open.
        /// </summary>
        private void OnSavePathSet(string path)
        {
            if (IsOpen)
            {
                // The chosen path becomes the game's path, so a later Load reads the newly written
                // file.
                gamePath = path;
                FileManager.WriteFile(gameInfo.ToJson().ToFormattedString(), gamePath);
            }
        }

        private void OnLoadClicked()
        {
            // Reads, parses and applies the whole file to gameInfo, then shows the loaded name as
            // the title.
            gameInfo.FromJson(JsonParser.Parse(FileManager.ReadFile(gamePath)));
            titleLabel.text = gameInfo.gameName;
        }

        private void OnLoadHover()
        {
            infoLabel.text = loadHint;
        }

        private void OnAutosaveToggled(bool value)
        {
            // The save/load buttons become irrelevant (greyed out) when autosave is on
            if (value)
            {
                saveButton.interactable = false;
                loadButton.interactable = false;
            }
            else
            {
                saveButton.interactable = true;
                loadButton.interactable = true;
            }

            // Every TMP label under each button is recoloured: grey while autosave is on,
            // otherwise the default text colour parsed from its hex string.
            TextMeshProUGUI[] labels = saveButton.GetComponentsInChildren<TextMeshProUGUI>();

            foreach (TextMeshProUGUI label in labels)
            {
                label.color = value ? Color.gray : GlobalVariables.TextColorDefault.HexToColor();
            }

            labels = loadButton.GetComponentsInChildren<TextMeshProUGUI>();

            foreach (TextMeshProUGUI label in labels)
            {
                label.color = value ? Color.gray : GlobalVariables.TextColorDefault.HexToColor();
            }
        }

        private void OnAutosaveHover()
        {
            infoLabel.text = autosaveHint;
        }
        
        private void OnBackClicked()
        {
            // This view is closed before the Classic Mode menu is opened.
            Close();
            UI.Open<ClassicModeView>();
        }
        
        private void OnBackHover()
        {
            infoLabel.text = backHint;
        }

        private void OnButtonHoverExit()
        {
            infoLabel.text = cachedHint;
        }

        /// <summary>
        /// Wires each control once. Every control shares OnButtonHoverExit.
        /// </summary>
        private void Awake()
        {
            playButton.onClick.AddListener(OnPlayClicked);
            playButton.onHoverEnter.AddListener(OnPlayHover);
            playButton.onHoverExit.AddListener(OnButtonHoverExit);
            
            mapButton.onClick.AddListener(OnMapClicked);
            mapButton.onHoverEnter.AddListener(OnMapHover);
            mapButton.onHoverExit.AddListener(OnButtonHoverExit);
            
            settingsButton.onClick.AddListener(OnSettingsClicked);
            settingsButton.onHoverEnter.AddListener(OnSettingsHover);
            settingsButton.onHoverExit.AddListener(OnButtonHoverExit);
            
            saveButton.onClick.AddListener(OnSaveClicked);
            saveButton.onHoverEnter.AddListener(OnSaveHover);
            saveButton.onHoverExit.AddListener(OnButtonHoverExit);
            
            loadButton.onClick.AddListener(OnLoadClicked);
            loadButton.onHoverEnter.AddListener(OnLoadHover);
            loadButton.onHoverExit.AddListener(OnButtonHoverExit);
            
            autosaveToggle.onValueChanged.AddListener(OnAutosaveToggled);
            autosaveToggle.onHoverEnter.AddListener(OnAutosaveHover);
            autosaveToggle.onHoverExit.AddListener(OnButtonHoverExit);
            
            backButton.onClick.AddListener(OnBackClicked);
            backButton.onHoverEnter.AddListener(OnBackHover);
            backButton.onHoverExit.AddListener(OnButtonHoverExit);

            // FileSaveView is shared with other views that also subscribe, which is why
            // OnSavePathSet checks IsOpen.
            UI.Get<FileSaveView>().OnSave += OnSavePathSet;
        }
    }
}
