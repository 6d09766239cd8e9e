/*
 * Keeps the game-cleared flag and the unlocked font colour names, which are read from and written
 * to the encrypted unlocks file. The static Instance finds an existing component or creates a
 * persistent one, and the static accessors query that component's state. On Start the component
 * loads the file and immediately writes it back, so a missing file is created holding default
 * values.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections.Generic;

namespace FendaTo.TextQuest {
public class GameUnlocks : MonoBehaviour {

    public DataId gameClearId;
    public DataId[] fontUnlockIds;

    List<string> fontColors = new List<string>();
    bool gameCleared = false;

    private static GameUnlocks instance;
    /// <summary>
    /// Lazily resolves the singleton: a component already in the scene, found by FindObjectOfType,
    /// takes priority, and only a newly created one is marked DontDestroyOnLoad.
    /// </summary>
    private static GameUnlocks Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<GameUnlocks>();

                if (instance == null) {
                    instance = new GameObject("_Unlocks").AddComponent<GameUnlocks>();
                    DontDestroyOnLoad(instance.gameObject);
                }
            }

            return instance;
        }
    }

    public static bool GameCleared { get { return Instance.gameCleared; } }

    /// <summary>
    /// Compares the DataId's name against the loaded colour names, so it reports false until Load
    /// has run from Start.
    /// </summary>
    public static bool FontColorUnlocked(DataId id) {
        if (Instance.fontColors.Contains(id.name))
            return true;

        return false;
    }

    private void Load() {
        // An empty object stands in when the file is absent, so each read below gets the default
        // passed to it: an empty object, an empty array or false.
        JsonObject saveFile = new JsonObject();

        if (FileManager.FileExists(GameUnlocksUtility.UnlocksFilePath)) {
            string json = FileManager.ReadEncryptedFile(GameUnlocksUtility.UnlocksFilePath);
            saveFile = JsonParser.Parse(json);
        }

        JsonObject fontUnlocks = saveFile.GetObject(GameUnlocksUtility.UNLOCKS_FONT, new JsonObject());
        List<string> colors = fontUnlocks.GetArray(GameUnlocksUtility.FONT_COLORS, new JsonArray()).RawStringValues;
        gameCleared = saveFile.GetBoolValue(gameClearId.name, false);

        // Colours are appended rather than replacing the list; Start runs once per component, so
        // Load fills it once.
        foreach (string color in colors) {
            fontColors.Add(color);
        }

    }

    private void Save() {
        // The cleared flag is written back under the same id Load reads it from.
        JsonObject saveFile = new JsonObject();
        saveFile.Add(gameClearId.name, gameCleared);
        JsonObject unlocksObject = new JsonObject();

        JsonArray colors = new JsonArray();
        foreach (string color in fontColors) { 
            colors.Add(new JsonString(color));
        }

        unlocksObject.Add(GameUnlocksUtility.FONT_COLORS, colors);
        // Resulting layout: { <gameClearId name>: true or false, "font-unlocks": { "colors":
        // ["<name>", ...] } }.
        saveFile.Add(GameUnlocksUtility.UNLOCKS_FONT, unlocksObject);

        if(!FileManager.DirectoryExists(GameUnlocksUtility.UnlocksDirectoryPath))
            FileManager.CreateDirectory(GameUnlocksUtility.UnlocksDirectoryPath);

        FileManager.WriteEncryptedFile(saveFile.ToFormattedString(), GameUnlocksUtility.UnlocksFilePath);
    }

    void Start() {
        Load();
        Save();
    }
}
}
