/*
 * Keeps the game's session state in static stores that every caller shares. Profile values are
 * held as strings and parsed by typed getters, and there are separate bool, number and string flag
 * stores, an inventory list, per-level container and item-placement data, and two JSON snapshots.
 * A getter that misses a key stores the default it was given, so the first read fixes the value.
 * SaveSession gathers these stores plus the Inventory component's contents into one JSON object
 * and writes it encrypted. LoadSession reads such a file, wipes the stores with ClearSession,
 * refills them and then rebuilds the inventory, while setters raise static events for listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
  public class Session : MonoBehaviour {
    public delegate void SessionEvent(string id, string value);
    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does not throw a
    /// null reference.
    /// </summary>
    public static event SessionEvent OnSessionUpdated = (a, b) => { };

    public delegate void BoolEvent(string id, bool value);
    public static event BoolEvent BoolUpdated = (a, b) => { };

    public delegate void NumberEvent(string id, float value);
    public static event NumberEvent NumberUpdated = (a, b) => { };

    static Session instance;
    public static Session Instance {
      get {
        // Unity's object test is also false for a destroyed component, so the lookup through
        // Global runs again after the cached one is destroyed.
        if (!instance) {
          instance = Global.Get<Session>();
        }

        return instance;
      }
    }

    /// <summary>
    /// Profile values such as name, hp and level are held as text; the typed accessors convert on
    /// every read and write.
    /// </summary>
    private static Dictionary<string, string> sessionValues = new Dictionary<string, string>();
    private static Dictionary<string, bool> boolValues = new Dictionary<string, bool>();
    private static Dictionary<string, float> numberValues = new Dictionary<string, float>();
    private static Dictionary<string, string> stringValues = new Dictionary<string, string>();
    private static List<Item> inventoryValues = new List<Item>();
    private static Dictionary<LevelId, LevelData> levelValues = new Dictionary<LevelId, LevelData>();
    /// <summary>
    /// saveJson holds the snapshot last saved or loaded and is what ClearTemp, EquipItems and
    /// LoadInventory read; SaveTemp promotes tempJson into it.
    /// </summary>
    private static JsonObject saveJson = new JsonObject();
    private static JsonObject tempJson = new JsonObject();

    public static string Name => GetSessionString("name", "Player");
    public static bool RightHanded => GetSessionBool("right-handed", true);
    public static TextColors FavoriteColor => GetSessionString("favorite-color", TextColors.Red.ToString()).ToEnum<TextColors>();
    public static int HP => GetSessionInt("hp", 3);
    public static LevelId Level => GetSessionString("level", LevelId.None.ToString()).ToEnum<LevelId>();
    public static SpawnPointId Spawn => GetSessionString("spawn", SpawnPointId.None.ToString()).ToEnum<SpawnPointId>();
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so a new id lies in 100000..999998. Because
    /// GetSessionString stores the default on a miss, the random number is drawn once and every
    /// later read returns the same id.
    /// </summary>
    public static int Id => GetSessionInt("id", UnityEngine.Random.Range(100000, 999999));
    public static GameDifficulty Difficulty => GetSessionString("difficulty", GameDifficulty.Normal.ToString()).ToEnum<GameDifficulty>();
    public static int WordsTyped => GetSessionInt("words", 0);
    public static int SentencesTyped => GetSessionInt("sentences", 0);
    public static int TreasuresFound => GetSessionInt("treasures", 0);

    /// <summary>
    /// Resets everything to a blank session, including the current zone and the inventory.
    /// </summary>
    public static void ClearSession() {
      saveJson = new JsonObject();
      tempJson = new JsonObject();

      sessionValues = new Dictionary<string, string>();
      boolValues = new Dictionary<string, bool>();
      numberValues = new Dictionary<string, float>();
      stringValues = new Dictionary<string, string>();
      inventoryValues = new List<Item>();
      levelValues = new Dictionary<LevelId, LevelData>();
      LevelZone.currentZoneId = LevelZoneId.None;
      // A non-null empty array makes LoadInventory clear the Inventory component and add nothing;
      // passing null would instead reload items from saveJson.
      LoadInventory(new JsonArray());
    }

    public static void ClearTemp() {
      // Drops unsaved temp state by pointing tempJson back at the saved snapshot, then rebuilds
      // the inventory from the saved item list.
      tempJson = saveJson;
      LoadInventory(null);
    }

    /// <summary>
    /// A miss writes the default into the store without raising OnSessionUpdated. For example,
    /// GetSessionInt("hp", 3) on an empty session stores "3", and a later call with another default
    /// still returns 3.
    /// </summary>
    public static string GetSessionString(string id, string defaultValue = "") => sessionValues.ContainsKey(id) ? sessionValues[id] : sessionValues[id] = defaultValue;
    /// <summary>
    /// The default is used twice: it is stored on a miss and also handed to the conversion as its
    /// fallback.
    /// </summary>
    public static int GetSessionInt(string id, int defaultValue = 0) => GetSessionString(id, defaultValue.ToString()).ToInt(defaultValue);
    public static float GetSessionFloat(string id, float defaultValue = 0) => GetSessionString(id, defaultValue.ToString()).ToFloat(defaultValue);
    public static bool GetSessionBool(string id, bool defaultValue = false) => GetSessionString(id, defaultValue.ToString()).ToBool(defaultValue);

    public static void SetSessionString(string id, string value) {
      // An empty id is ignored, so nothing is stored and no event is raised.
      if (!id.IsNullOrEmpty()) {
        sessionValues[id] = value;
        OnSessionUpdated(id, value);
      }
    }

    public static void SetSessionInt(string id, int value) => SetSessionString(id, value.ToString());
    public static void SetSessionFloat(string id, float value) => SetSessionString(id, value.ToString());
    public static void SetSessionBool(string id, bool value) => SetSessionString(id, value.ToString());

    public static bool GetBool(string id, bool defaultValue = false) => boolValues.ContainsKey(id) ? boolValues[id] : boolValues[id] = defaultValue;
    public static void SetBool(string id, bool value) {
      if (!id.IsNullOrEmpty()) {
        boolValues[id] = value;
        BoolUpdated(id, value);
      }
    }

    /// <summary>
    /// Ints share the float store and its keys, so SetInt("keys", 2) and GetFloat("keys") see the
    /// same entry, and setting an int raises NumberUpdated.
    /// </summary>
    public static int GetInt(string id, int defaultValue = 0) => GetFloat(id, defaultValue.ToFloat()).ToInt();
    public static void SetInt(string id, int value) => SetFloat(id, value.ToFloat());

    public static float GetFloat(string id, float defaultValue = 0) => numberValues.ContainsKey(id) ? numberValues[id] : numberValues[id] = defaultValue;
    public static void SetFloat(string id, float value) {
      numberValues[id] = value;
      NumberUpdated(id, value);
    }

    public static string GetString(string id, string defaultValue = "") => stringValues.ContainsKey(id) ? stringValues[id] : stringValues[id] = defaultValue;
    public static void SetString(string id, string value) {
      stringValues[id] = value;
      // Raises the same event as SetSessionString, so listeners receive both kinds of string
      // change through one handler.
      OnSessionUpdated(id, value);
    }

    public static LevelData GetLevelInfo(LevelId id) {
      // A level seen for the first time gets LevelData built from the default template, with no
      // containers and no item coordinates.
      if (!levelValues.ContainsKey(id)) {
        levelValues[id] = new LevelData(SessionUtility.DefaultLevelJson);
      }

      return levelValues[id];
    }

    /// <summary>
    /// Looks only in the current Level and returns null for a container that was never recorded;
    /// the call still creates that level's entry if it is missing.
    /// </summary>
    public static ContainerContents GetContainerContents(string id) => GetLevelInfo(Level).containers.ContainsKey(id) ? GetLevelInfo(Level).containers[id] : null;
    public static void SetLevelContainerInfo(LevelId levelId, Container container) {
      var levelInfo = GetLevelInfo(levelId);
      // Entries are keyed by the container's dataId name. The contents list is replaced each time,
      // and empty is true only when it holds zero ids.
      if (!levelInfo.containers.ContainsKey(container.dataId.name)) {
        levelInfo.containers[container.dataId.name] = new ContainerContents();
      }
      levelInfo.containers[container.dataId.name].contents = container.ContentIds;
      levelInfo.containers[container.dataId.name].empty = container.ContentIds.Count == 0;
    }

    public static void SetLevelItemCoordinate(LevelId levelId, Item item) {
    }

    public static Item GetInventoryItem(string id) {
      List<Item> items = new List<Item>();
      foreach (var item in inventoryValues) {
        // The comparison ignores case, so "Sword" matches an ItemId written "sword". With several
        // matches the first in list order is returned, and null when none match.
        if (item.ItemId.ToString().ToLower() == id.ToLower()) {
          items.Add(item);
        }
      }

      return items.Count > 0 ? items[0] : null;
    }

    public static void AddInventoryItem(Item item) => inventoryValues.Add(item);
    public static void RemoveInventoryItem(Item item) {
      // List.Remove drops only the first occurrence, so an item added twice stays listed once.
      if (inventoryValues.Contains(item)) {
        inventoryValues.Remove(item);
      }
    }

    /// <summary>
    /// Records the item's JSON, id, current level and world transform in the current level's item
    /// list.
    /// </summary>
    public static void AddItemCoordinate(Item item) {
      var coordinate = new ItemCoordinate();
      coordinate.itemInfo = item.ToJson();
      coordinate.id = item.ItemId;
      coordinate.level = Session.Level;
      coordinate.position = item.transform.position;
      coordinate.rotation = item.transform.rotation;
      coordinate.scale = item.transform.localScale;

      GetLevelInfo(Level).items.Add(coordinate);
    }

    public static void RemoveItemCoordinate(Item item) {
      // Builds a probe holding the same fields AddItemCoordinate stores, used only to find a
      // matching record.
      var coord = new ItemCoordinate();
      coord.itemInfo = item.ToJson();
      coord.id = item.ItemId;
      coord.level = Session.Level;
      coord.position = item.transform.position;
      coord.rotation = item.transform.rotation;
      coord.scale = item.transform.localScale;

      // Items count as the same when the id, level, position and scale all match, to within the
      // rounding of a save file; rotation is not compared.
      var result = GetLevelInfo(Level).items.FirstOrDefault(ic => ic.id == coord.id && ic.level == coord.level && Vector3.Distance(ic.position, coord.position) < 0.1f && Vector3.Distance(ic.scale, coord.scale) < 0.1f);
      if (result != null) {
        Debug.Log("TEST");
        GetLevelInfo(Level).items.Remove(result);
      }
    }

    public static void SaveTemp() => saveJson = tempJson;

    public static void SaveSession(bool manualSave = false) {
      if (!FileManager.DirectoryExists(SessionUtility.SaveDirectoryPath)) {
        FileManager.CreateDirectory(SessionUtility.SaveDirectoryPath);
      }

      JsonObject saveObject = new JsonObject();
      JsonObject sessionInfo = new JsonObject();
      JsonObject boolInfo = new JsonObject();
      JsonObject intInfo = new JsonObject();
      JsonObject stringInfo = new JsonObject();
      JsonObject levelInfo = new JsonObject();
      JsonObject inventoryInfo = new JsonObject();
      JsonArray itemInfo = new JsonArray();

      // A manual save is named from the player name and id, for example Player_123456.tqs. An
      // autosave reads AutoSaveFileName, whose getter advances the rotating autosave slot as a
      // side effect, so each autosave takes the next slot.
      var saveFile = FileManager.PathCombine(SessionUtility.SaveDirectoryPath, manualSave ? Name + "_" + Id + ".tqs" : SessionUtility.AutoSaveFileName);
      // Level and spawn come from the scene loader rather than from the stored session values, so
      // the file records where the player is now.
      var level = TextQuestSceneLoader.CurrentLevel.ToString();
      var spawn = TextQuestSceneLoader.CurrentSpawnPoint.ToString();

      sessionInfo.Add(SessionUtility.SESSION_PLAYER_NAME, Name);
      sessionInfo.Add(SessionUtility.SESSION_ID, Id.ToString());
      sessionInfo.Add(SessionUtility.SESSION_DIFFICULTY, Difficulty.ToString());
      sessionInfo.Add(SessionUtility.SESSION_RIGHT_HANDED, RightHanded.ToString());
      sessionInfo.Add(SessionUtility.SESSION_FAVORITE_COLOR, FavoriteColor.ToString());
      sessionInfo.Add(SessionUtility.SESSION_LEVEL, level);
      sessionInfo.Add(SessionUtility.SESSION_SPAWN, spawn);
      sessionInfo.Add(SessionUtility.SESSION_PLAYER_HP, HP.ToString());
      sessionInfo.Add(SessionUtility.INT_WORD_COUNT, WordsTyped.ToString());
      sessionInfo.Add(SessionUtility.INT_SENTENCE_COUNT, SentencesTyped.ToString());
      sessionInfo.Add(SessionUtility.INT_TREASURE_COUNT, TreasuresFound.ToString());

      // Items are taken from the Inventory component, not from inventoryValues. SetValue
      // overwrites, so when several items are equipped only the last clothing item and the last
      // other item in iteration order are kept.
      foreach (var item in Global.Get<Inventory>().Contents) {
        itemInfo.Add(new JsonString(item.ItemId.ToString()));
        if (item.IsEquipped) {
          if (item is Clothing) {
            inventoryInfo.SetValue(SessionUtility.INV_WORN, new JsonString(item.ItemId.ToString()));
          } else {
            inventoryInfo.SetValue(SessionUtility.INV_EQUIPPED, new JsonString(item.ItemId.ToString()));
          }
        }
      }

      inventoryInfo.Add(SessionUtility.INV_ITEMS, itemInfo);

      var bools = boolValues.Keys.ToList();
      foreach (var key in bools) {
        boolInfo.Add(key, boolValues[key]);
      }

      // Numbers are written under the ints element though they are stored as floats; LoadSession
      // reads them back from that element as floats.
      var numbers = numberValues.Keys.ToList();
      foreach (var key in numbers) {
        intInfo.Add(key, numberValues[key]);
      }

      var strings = stringValues.Keys.ToList();
      foreach (var key in strings) {
        stringInfo.Add(key, stringValues[key]);
      }

      var levels = levelValues.Keys.ToList();
      foreach (var key in levels) {
        levelInfo.Add(key.ToString(), levelValues[key].ToJson());
      }

      saveObject.Add(SessionUtility.ELEMENT_SESSION, sessionInfo);
      saveObject.Add(SessionUtility.ELEMENT_BOOLS, boolInfo);
      saveObject.Add(SessionUtility.ELEMENT_INTS, intInfo);
      saveObject.Add(SessionUtility.ELEMENT_STRINGS, stringInfo);
      saveObject.Add(SessionUtility.ELEMENT_LEVELS, levelInfo);
      saveObject.Add(SessionUtility.ELEMENT_INVENTORY, inventoryInfo);
      // Going through tempJson and SaveTemp leaves saveJson holding the object written to disk, so
      // ClearTemp and EquipItems see this save.
      tempJson = saveObject;
      SaveTemp();

      FileManager.WriteEncryptedFile(saveObject.ToFormattedString(), saveFile);
      // The write time matters because SaveFiles orders saves by it, which makes this file the
      // newest one and the continue file.
      FileManager.SetFileWriteTime(saveFile, DateTimeExtensions.Now);
    }

    public static void LoadSession(string saveFile) {
      // The file is read and parsed before ClearSession runs, so a failure while reading or
      // parsing leaves the current session as it was.
      JsonObject json = JsonParser.Parse(FileManager.ReadEncryptedFile(saveFile));
      JsonObject sessionInfo = json.GetObject(SessionUtility.ELEMENT_SESSION);
      JsonObject boolInfo = json.GetObject(SessionUtility.ELEMENT_BOOLS);
      JsonObject intInfo = json.GetObject(SessionUtility.ELEMENT_INTS);
      JsonObject stringInfo = json.GetObject(SessionUtility.ELEMENT_STRINGS);
      JsonObject levelInfo = json.GetObject(SessionUtility.ELEMENT_LEVELS);
      // The inventory element may be missing; both the default and the null check fall back to an
      // empty object, which yields an empty item array.
      JsonObject inventoryInfo = json.GetObject(SessionUtility.ELEMENT_INVENTORY, new JsonObject());
      if (inventoryInfo == null) {
        inventoryInfo = new JsonObject();
      }
      JsonArray itemList = inventoryInfo.GetArray(SessionUtility.INV_ITEMS, new JsonArray());

      // ClearSession also resets the current zone and empties the Inventory component before the
      // stores are refilled.
      ClearSession();

      var sessionNames = sessionInfo.Names;
      foreach (var name in sessionNames) {
        sessionValues[name] = sessionInfo.GetStringValue(name);
      }

      var boolNames = boolInfo.Names;
      foreach (var name in boolNames) {
        boolValues[name] = boolInfo.GetBoolValue(name);
      }

      var numberNames = intInfo.Names;
      foreach (var name in numberNames) {
        numberValues[name] = intInfo.GetFloatValue(name);
      }

      var stringNames = stringInfo.Names;
      foreach (var name in stringNames) {
        stringValues[name] = stringInfo.GetStringValue(name);
      }

      var levelNames = levelInfo.Names;
      foreach (var name in levelNames) {
        // Level names are parsed back into LevelId values, matching the ToString keys that
        // SaveSession writes.
        levelValues[name.ToEnum<LevelId>()] = new LevelData(levelInfo.GetObject(name));
      }

      // The spawn was saved under the same "spawn" key the Spawn property reads, so the scene
      // loader gets the saved spawn point.
      TextQuestSceneLoader.CurrentSpawnPoint = Spawn;

      // Later calls to ClearTemp and EquipItems read this loaded file through saveJson.
      saveJson = json;

      LoadInventory(itemList);
    }

    public static void OnParserOutput(Sentence sentence) {
      // Each parsed sentence adds one to sentences and adds the count of entries in
      // sentence.sentence to words. For example, three entries move sentences from 4 to 5 and
      // words from 20 to 23.
      SetSessionInt("sentences", SentencesTyped + 1);
      SetSessionInt("words", WordsTyped + sentence.sentence.Count);
    }

    public static void OnTreasureFound() => SetSessionInt("treasures", TreasuresFound + 1);

    /// <summary>
    /// Re-equips the held item and the worn clothing named in saveJson. It looks both up in the
    /// Inventory component, so it relies on LoadInventory having already put them there.
    /// </summary>
    public static void EquipItems() {
      var inventory = saveJson.GetObject(SessionUtility.ELEMENT_INVENTORY);
      if (inventory == null) {
        inventory = new JsonObject();
      }

      // Missing keys read as empty strings and are skipped.
      var strEquipped = inventory.GetStringValue(SessionUtility.INV_EQUIPPED, string.Empty);
      var strWorn = inventory.GetStringValue(SessionUtility.INV_WORN, string.Empty);
      if (!strEquipped.IsNullOrEmpty()) {
        var itemEquipped = Global.Get<Inventory>().FindItem(CollectionManager.Find<ItemId>(strEquipped));
        Global.Get<Inventory>().EquipItem(itemEquipped);
      }

      if (!strWorn.IsNullOrEmpty()) {
        var itemWorn = Global.Get<Inventory>().FindItem(CollectionManager.Find<ItemId>(strWorn)) as Clothing;
        Global.Get<Inventory>().EquipClothes(itemWorn);
      }
    }

    private static void LoadInventory(JsonArray json = null) {
      // A null argument means reloading from saveJson's inventory items; if those are missing too,
      // the method returns before clearing anything.
      if (json == null) {
        json = saveJson.GetObject(SessionUtility.ELEMENT_INVENTORY, new JsonObject()).GetArray(SessionUtility.INV_ITEMS);
      }

      if (json == null) {
        return;
      }

      // The Inventory component is emptied here, but inventoryValues is not; ClearSession replaces
      // that list instead.
      Global.Get<Inventory>().ClearInventory();
      foreach (var itemId in json.RawStringValues) {
        // Each stored id gets its own pooled item, so duplicate ids yield separate items. The
        // Contains check only keeps one item object from being listed twice.
        var item = PoolManager.Request<Item>(Global.ItemDatabase.FindItem(CollectionManager.Find<ItemId>(itemId), string.Empty));
        Global.Get<Inventory>().ObtainItem(item);
        if (!inventoryValues.Contains(item))
          inventoryValues.Add(item);
      }
    }
  }
}
