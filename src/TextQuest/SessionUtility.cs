/*
 * Defines the key names used in the save JSON, default JSON templates for a session and for a
 * level, and the paths and files of the save directory. It also runs three rotating autosave
 * slots. The current slot number is cached in ActiveSaveIndex and persisted in an index file.
 * AutoSaveFileName hands out the current slot's name and advances to the next, wrapping from 3
 * back to 1. SaveFiles lists the .tqs saves newest first, which is how ContinueSaveFile picks the
 * latest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaTo.Common;

namespace FendaTo.TextQuest {
  public class SessionUtility {
    /// <summary>
    /// Top-level element names of the save object; SaveSession writes, and LoadSession reads, the
    /// session, bools, ints, strings, levels and inventory elements.
    /// </summary>
    public const string ELEMENT_SAVE = "save";
    public const string ELEMENT_SESSION = "session";
    public const string ELEMENT_INVENTORY = "inventory";
    public const string ELEMENT_LEVELS = "levels";
    public const string ELEMENT_BOOLS = "bools";
    public const string ELEMENT_FLOATS = "floats";
    public const string ELEMENT_INTS = "ints";
    public const string ELEMENT_STRINGS = "strings";
    public const string ELEMENT_COORDINATES = "coordinates";
    public const string ELEMENT_CONTAINERS = "containers";

    /// <summary>
    /// These match the keys Session's properties read, such as hp and spawn, so values loaded from
    /// the session element feed those properties directly.
    /// </summary>
    public const string SESSION_PLAYER_NAME = "name";
    public const string SESSION_ID = "id";
    public const string SESSION_DIFFICULTY = "difficulty";
    public const string SESSION_RIGHT_HANDED = "right-handed";
    public const string SESSION_FAVORITE_COLOR = "favorite-color";
    public const string SESSION_LEVEL = "level";
    public const string SESSION_SPAWN = "spawn";
    public const string SESSION_PLAYER_POS = "position";
    public const string SESSION_PLAYER_HP = "hp";

    public const string BOOL_GAME_CLEARED = "game-cleared";
    public const string BOOL_CABIN_WARP_ACTIVE = "cabin-active";
    public const string BOOL_CAVES_WARP_ACTIVE = "caves-active";
    public const string BOOL_MAGMA_WARP_ACTIVE = "magma-active";
    public const string BOOL_TERRA_LACUS_WARP_ACTIVE = "terra-lacus-active";
    public const string BOOL_SUB_ERROR_WARP_ACTIVE = "sub-error-active";
    public const string BOOL_UNDERCASTLE_WARP_ACTIVE = "undercastle-active";

    public const string INT_WORD_COUNT = "words";
    public const string INT_SENTENCE_COUNT = "sentences";
    public const string INT_TREASURE_COUNT = "treasures";

    /// <summary>
    /// Keys inside the inventory element: the array of item ids, plus single ids for the equipped
    /// item and the worn clothing.
    /// </summary>
    public const string INV_ITEMS = "items";
    public const string INV_EQUIPPED = "equipped";
    public const string INV_WORN = "worn";
    public const string INV_LIT = "lit";

    public const string COORD_ITEM = "item";
    public const string COORD_ITEM_ID = "item-id";
    public const string COORD_LEVEL = "level";
    public const string COORD_POSITION = "pos";
    public const string COORD_ROTATION = "rot";
    public const string COORD_SCALE = "scale";

    public const string CONTAINER_EMPTY = "empty";
    public const string CONTAINER_CONTENTS = "contents";

    /// <summary>
    /// Each access builds a new object, so a caller may change the result without affecting later
    /// callers.
    /// </summary>
    public static JsonObject DefaultSessionJson {
      get {
        var json = new JsonObject();
        var sessionInfo = new JsonObject();
        var inventoryInfo = new JsonArray();
        var levelInfo = new JsonArray();
        json.Add(ELEMENT_SESSION, sessionInfo);
        json.Add(ELEMENT_LEVELS, levelInfo);
        json.Add(ELEMENT_INVENTORY, inventoryInfo);

        return json;
      }
    }

    /// <summary>
    /// Template for a level seen for the first time, with an empty containers object and an empty
    /// coordinates array; it is also rebuilt on every access.
    /// </summary>
    public static JsonObject DefaultLevelJson {
      get {
        var json = new JsonObject();
        var containerInfo = new JsonObject();
        var coordinateInfo = new JsonArray();
        json.Add(ELEMENT_CONTAINERS, containerInfo);
        json.Add(ELEMENT_COORDINATES, coordinateInfo);

        return json;
      }
    }




    /// <summary>
    /// {0} is filled with the slot number, giving autosave1.tqs through autosave3.tqs.
    /// </summary>
    public const string AutoSaveName = "autosave{0}.tqs";
    public const string AutoSaveIndexName = "index.tqsi";
    public const int AutoSavesCount = 3;


    private const string SaveDirectoryName = "Saves";

    /// <summary>
    /// -1 means the slot has not been read yet; any value below 1 makes AutoSaveIndex load it from
    /// the index file.
    /// </summary>
    public static int ActiveSaveIndex = -1;
    /// <summary>
    /// Joined by plain concatenation, with no separator added between the two parts.
    /// </summary>
    public static string SaveDirectoryPath => FileManager.PersistentDataPath + SaveDirectoryName;

    public static string AutoSaveIndexPath {
      get {
        CheckSaveDirectoryExists();
        return SaveDirectoryPath + FileManager.SeparatorChar + AutoSaveIndexName;
      }
    }
    public static int AutoSaveIndex {
      get {
        // On first use, a missing index file is created holding 1; otherwise the stored number is
        // read back.
        if(ActiveSaveIndex < 1) {
          if(!FileManager.FileExists(AutoSaveIndexPath)) {
            FileManager.WriteFile("1", AutoSaveIndexPath);
            ActiveSaveIndex = 1;
          } else {
            ActiveSaveIndex = FileManager.ReadFile(AutoSaveIndexPath).ToInt();
          }
        }

        return ActiveSaveIndex;
      }
      set {
        // Writes only on a change and wraps past the slot count. For example, setting 4 stores 1
        // and writes "1" to the index file.
        if(ActiveSaveIndex != value) {
          ActiveSaveIndex = value;
          if(ActiveSaveIndex > AutoSavesCount) {
            ActiveSaveIndex = 1;
          }

          FileManager.WriteFile(ActiveSaveIndex.ToString(), AutoSaveIndexPath);
        }
      }
    }
    /// <summary>
    /// Path of the current slot's file, without advancing the slot.
    /// </summary>
    public static string AutoSaveFilePath {
      get {
        CheckSaveDirectoryExists();
        return SaveDirectoryPath + FileManager.SeparatorChar + string.Format(AutoSaveName, AutoSaveIndex);
      }
    }
    public static string AutoSaveFileName {
      get {
        // Returns the current slot's name and moves on. With slot 3 it returns autosave3.tqs, and
        // the increment sets 4, which wraps to 1, so every read uses up a slot.
        int lastIndex = AutoSaveIndex;
        AutoSaveIndex++;
        return string.Format(AutoSaveName, lastIndex);
      }
    }

    public static string AutoSaveFile {
      get {
        // Returns the text of the current autosave file, or an empty string when that file does
        // not exist.
        if(FileManager.FileExists(AutoSaveFilePath)) {
          return FileManager.ReadFile(string.Format(AutoSaveFilePath, ActiveSaveIndex));
        }

        return string.Empty;
      }
    }

    public static string ContinueSaveFile {
      get {
        var saves = SaveFiles;
        // The newest save by write time, or an empty string when there are none.
        return saves.Count == 0 ? string.Empty : saves[0];
      }
    }

    public static List<string> SaveFiles {
      get {
        CheckSaveDirectoryExists();
        var files = FileManager.GetFiles(SaveDirectoryPath, ".tqs").ToList();
        // Sorted oldest first by UTC write time and then reversed, so index 0 is the most recently
        // written file.
        files.Sort((x, y) => FileManager.GetFileWriteTimeUtc(x).CompareTo(FileManager.GetFileWriteTimeUtc(y)));
        files.Reverse();

        return files;
      }
    }

    /// <summary>
    /// Creates the save directory when it is absent; the path getters call this before building
    /// paths inside it.
    /// </summary>
    static void CheckSaveDirectoryExists() {
      if(!FileManager.DirectoryExists(SaveDirectoryPath)) {
        FileManager.CreateDirectory(SaveDirectoryPath);
      }
    }
  }
}
