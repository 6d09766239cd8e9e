/*
 * Shared table of the group names and keys used when interactive-object data is read from or
 * written to JSON, plus built-in reply texts and the helpers that choose among them. Verb.FromJson
 * replaces an output entry of "default" or an empty string with GetDefaultOutput for that verb,
 * and "default_fail" with GetDefaultFailure, so data files can leave common replies to this table.
 * Texts holding the OBJECTNAME placeholder come back unchanged; callers such as Character replace
 * it with the object's name.
 */
using FendaTo;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;

namespace FendaTo.TextQuest {
internal static class InteractiveObjectUtility {
    /// <summary>
    /// Mixed-case names label groups of data, as Verb does with Item Checks and Word Checks; the
    /// upper-case constants below are field keys inside a group.
    /// </summary>
    public const string INFO = "Info";
    public const string INFO_CONTAINER = "Container";
    public const string INFO_CLIMBABLE = "Climbable";
    public const string INFO_DOOR = "Door";
    public const string INFO_SWITCH = "Switch";
    public const string INFO_SWITCH_LEVER = "Switch (Lever)";
    public const string INFO_SWITCH_COMBINABLE = "Switch (Combinable)";
    public const string INFO_SWITCH_DIRECTIONS = "Switch Directions";
    public const string INFO_ENEMY = "Enemy";
    public const string INFO_ITEM = "Item";
    public const string INFO_WEAPON = "Weapon";

    /// <summary>
    /// The key text for IGNORE_IN_GROUP is IGNORE_IN_GROUPS, so data files must use the plural
    /// spelling.
    /// </summary>
    public const string NAMES = "NAMES";
    public const string PLURAL_NAMES = "PLURAL_NAMES";
    public const string ADJECTIVES = "ADJECTIVES";
    public const string DESCRIPTION = "DESCRIPTION";
    public const string TEXT_COLOR = "TEXT_COLOR";
    public const string IGNORE_IN_GROUP = "IGNORE_IN_GROUPS";
    
    /// <summary>
    /// Several groups reuse the same key text, such as DATA_ID, LOCKED, NEEDS_KEY, TARGET_LEVEL,
    /// ID, TYPE, VERB and OUTPUT; ItemCheck, WordCheck and the item info classes each read theirs
    /// from their own JSON object, so the repeats stay apart there.
    /// </summary>
    public const string CONTAINER_CAPACITY = "CAPACITY";
    public const string CONTAINER_DATA_ID = "DATA_ID";
    public const string CONTAINER_INITIAL_ITEMS = "INITIAL_ITEMS";
    public const string CONTAINER_LIST_CONTENTS = "LIST_CONTENTS";
    public const string CONTAINER_ALWAYS_OPEN = "ALWAYS_OPEN";
    public const string CONTAINER_LOCKED = "LOCKED";
    public const string CONTAINER_NEEDS_KEY = "NEEDS_KEY";
    public const string CONTAINER_NO_KEY = "NO_KEY";
    public const string CONTAINER_BAD_ITEM = "BAD_ITEM";

    public const string CLIMBABLE_DIRECTION = "DIRECTION";
    public const string CLIMBABLE_TARGET_LEVEL = "TARGET_LEVEL";
    public const string CLIMBABLE_TARGET_SPAWN = "TARGET_SPAWN";
    public const string CLIMBABLE_OUTPUT = "OUTPUT";
    public const string CLIMBABLE_ALREADY_IN_PLACE = "ALREADY_IN_PLACE";

    public const string DOOR_DATA_ID = "DATA_ID";
    public const string DOOR_LOCKED_ID = "LOCKED_ID";
    public const string DOOR_LOCKED = "LOCKED";
    public const string DOOR_NEEDS_KEY = "NEEDS_KEY";
    public const string DOOR_TARGET_LEVEL = "TARGET_LEVEL";
    public const string DOOR_TARGET_SPAWN = "TARGET_SPAWN";
    public const string DOOR_NO_KEY_OUTPUT = "NO_KEY_OUTPUT";

    /// <summary>
    /// SWITCH_DATA_ID's key text is SWITCH_ID and COMBINABLE_ID's is COMBINED_ID, so match the
    /// stored text rather than the constant name.
    /// </summary>
    public const string SWITCH_DATA_ID = "SWITCH_ID";
    public const string SWITCH_DIRECTION_ACTIVE_OUTPUT = "ACTIVE_OUTPUT";
    public const string SWITCH_DIRECTION_INACTIVE_OUTPUT = "INACTIVE_OUTPUT";
    public const string SWITCH_DIRECTION_ACTIVE_IDS = "ACTIVE_IDS";
    public const string LEVER_ACTIVE_DIRECTIONS = "ACTIVE_DIRECTIONS";
    public const string LEVER_INACTIVE_DIRECTIONS = "INACTIVE_DIRECTIONS";
    public const string COMBINABLE_ID = "COMBINED_ID";

    public const string ENEMY_ID = "ID";
    public const string ENEMY_EFFECTIVE_ITEMS = "EFFECTIVE_ITEMS";
    public const string ENEMY_HP = "HP";
    public const string ENEMY_FLEEP_POINTS = "FLEE_POINTS";
    public const string ENEMY_DEATH_MESSAGE = "DEATH_MESSAGE";
    public const string ENEMY_BATTLE_START_MESSAGES = "BATTLE_START";
    public const string ENEMY_FLEE_MESSAGES = "FLEE_MESSAGES";
    public const string ENEMY_ATTACK_MESSAGES = "ATTACK_MESSAGES";

    public const string ITEM_ID = "ID";
    public const string ITEM_TYPE = "TYPE";
    public const string ITEM_EQUIP_TYPE = "EQUIP_TYPE";
    public const string ITEM_LIGHT = "LIGHT";
    public const string ITEM_EQUIP = "EQUIPPED";
    public const string ITEM_LIT = "LIT";
    public const string ITEM_COMBAT_EFFECT = "COMBAT_EFFECT";
    public const string ITEM_COMBAT_MESSAGE = "EFFECT_MESSAGE";
    public const string ITEM_COMBAT_MESSAGE_REVERSE = "REVERSE_EFFECT_MESSAGE";
    public const string ITEM_COMBAT_AMOUNT = "EFFECT_AMOUNT";

    public const string WEAPON_TYPE = "TYPE";
    public const string WEAPON_ATTACK_MESSAGES = "ATTACK_MESSAGES";

    /// <summary>
    /// Keys inside one verb entry, used by Verb.FromJson and Verb.ToJson; RESET_ON_INTERACT and
    /// USE_ALL_REQ_ITEMS differ from their constant names, so data files must use the key text.
    /// </summary>
    public const string VERB_INFO = "Verbs";
    public const string VERB = "VERB";
    public const string VERB_EFFECT = "EFFECT";
    public const string VERB_OUTPUT = "OUTPUT";
    public const string VERB_RANDOMIZE_OUTPUT = "RANDOMIZE_OUTPUT";
    public const string VERB_OUTPUT_RESET = "RESET_ON_INTERACT";
    public const string VERB_OUTPUT_DATA_ID = "OUTPUT_DATA_ID";
    public const string VERB_OUTPUT_DATA_VALUE = "OUTPUT_DATA_VALUE";
    public const string VERB_USE_ALL_REQUIRED_ITEMS = "USE_ALL_REQ_ITEMS";
    public const string VERB_REQUIRED_ITEMS = "REQUIRED_ITEMS";
    public const string VERB_REQUIRE_EQUIPPED = "REQUIRE_EQUIPPED";
    public const string VERB_OBTAINABLE_ITEMS = "OBTAINABLE_ITEMS";
    public const string VERB_OBTAIN_ITEMS_ONCE = "OBTAIN_ONCE";
    public const string VERB_DESTROY_AFTER = "DESTROY_AFTER";

    /// <summary>
    /// Output entries equal to these after lowercasing are swapped for built-in text by
    /// Verb.FromJson; an empty entry is treated like default.
    /// </summary>
    public const string DEFAULT_OUTPUT = "default";
    public const string DEFAULT_FAIL_OUTPUT = "default_fail";

    /// <summary>
    /// Verb.ToJson writes each check group as an object whose members are keyed "0", "1" and so on,
    /// each member carrying its own ITEM or WORD, VERB and OUTPUT fields.
    /// </summary>
    public const string ITEM_CHECK = "Item Checks";
    public const string ITEM_CHECK_ITEM = "ITEM";
    public const string ITEM_CHECK_VERB = "VERB";
    public const string ITEM_CHECK_OUTPUT = "OUTPUT";
    public const string WORD_CHECK = "Word Checks";
    public const string WORD_CHECK_WORD = "WORD";
    public const string WORD_CHECK_VERB = "VERB";
    public const string WORD_CHECK_OUTPUT = "OUTPUT";

    /// <summary>
    /// Field keys for a RequiredItemInfo object; its DATA_ID may be empty, which loads as
    /// DataId.None.
    /// </summary>
    public const string REQUIRED_ITEM = "Required Items";
    public const string REQUIRED_ITEM_ID = "ITEM";
    public const string REQUIRED_ITEM_VERB = "VERB";
    public const string REQUIRED_ITEM_OUTPUT = "OUTPUT";
    public const string REQUIRED_ITEM_DATA_ID = "DATA_ID";
    public const string REQUIRED_ITEM_REQUIRE_EQUIPPED = "REQUIRE_EQUIPPED";
    public const string REQUIRED_ITEM_ALWAYS_REQUIRE = "ALWAYS_REQUIRE";

    /// <summary>
    /// Field keys for an ObtainableItemInfo object; AMOUNT is written as a JSON number and
    /// OBTAIN_ONCE as a JSON bool.
    /// </summary>
    public const string OBTAINABLE_ITEM = "Obtainable Items";
    public const string OBTAINABLE_ITEM_ID = "ITEM";
    public const string OBTAINABLE_ITEM_VERB = "VERB";
    public const string OBTAINABLE_ITEM_OUTPUT = "OUTPUT";
    public const string OBTAINABLE_ITEM_DATA_ID = "DATA_ID";
    public const string OBTAINABLE_ITEM_AMOUNT = "AMOUNT";
    public const string OBTAINABLE_ITEM_OBTAIN_ONCE = "OBTAIN_ONCE";

    /// <summary>
    /// Fallback replies for failed actions; DefaultItemCheckFailure takes five format arguments
    /// filled by GetItemCheckFailure, and the texts containing OBJECTNAME expect the caller to
    /// replace it.
    /// </summary>
    public const string DefaultOutputFailure = "You can't do that.";
    public const string DefaultInventoryFailure = "You're not carrying a OBJECTNAME.";
    public const string DefaultItemCheckFailure = "How exactly does one {0} {1} {2} with {3} {4}?";
    public const string DefaultEquipFailure = "How exactly does one equip a OBJECTNAME?";
    public const string DefaultConsumeFailure = "I don't think that OBJECTNAME would agree with you.";
    public const string DefaultSpeakFailure = "It cannot talk to you, it is a OBJECTNAME.";

    /// <summary>
    /// Success replies returned by GetDefaultOutput; of these only DefaultOutputSpeak contains
    /// OBJECTNAME.
    /// </summary>
    public const string DefaultOutputTake = "Taken.";
    public const string DefaultOutputDrop = "Dropped.";
    public const string DefaultOutputEquip = "Equipped.";
    public const string DefaultOutputUnequip = "Unequipped.";
    public const string DefaultOutputEat = "Eaten.";
    public const string DefaultOutputDrink = "Drank.";
    public const string DefaultOutputCombine = "Combined!";
    public const string DefaultOutputWave = "Weeeeee!";
    public const string DefaultOutputRead = "Read.";
    public const string DefaultOutputExamine = "Examined.";
    public const string DefaultOutputLight = "Lit.";
    public const string DefaultOutputExtinguish = "Extinguished.";
    public const string DefaultOutputUnlock = "Unlocked.";
    public const string DefaultOutputOpen = "Opening.";
    public const string DefaultOutputClose = "Closing.";
    public const string DefaultOutputEnter = "Entering.";
    public const string DefaultOutputExit = "Exiting.";
    public const string DefaultOutputClimb = "Climbing.";
    public const string DefaultOutputHit = "Hit.";
    public const string DefaultOutputMove = "Moved.";
    public const string DefaultOutputSpeak = "The OBJECTNAME does not respond.";

    /// <summary>
    /// Each listed verb maps to its own success text; any other VerbType value gets the "You can't
    /// do that." reply.
    /// </summary>
    public static string GetDefaultOutput(VerbType verb) {
      switch (verb) {
        case VerbType.Take:
          return DefaultOutputTake;
        case VerbType.Drop:
          return DefaultOutputDrop;
        case VerbType.Equip:
          return DefaultOutputEquip;
        case VerbType.Unequip:
          return DefaultOutputUnequip;
        case VerbType.Eat:
          return DefaultOutputEat;
        case VerbType.Drink:
          return DefaultOutputDrink;
        case VerbType.Combine:
          return DefaultOutputCombine;
        case VerbType.Wave:
          return DefaultOutputWave;
        case VerbType.Read:
          return DefaultOutputRead;
        case VerbType.Examine:
          return DefaultOutputExamine;
        case VerbType.Light:
          return DefaultOutputLight;
        case VerbType.Extinguish:
          return DefaultOutputExtinguish;
        case VerbType.Unlock:
          return DefaultOutputUnlock;
        case VerbType.Open:
          return DefaultOutputOpen;
        case VerbType.Close:
          return DefaultOutputClose;
        case VerbType.Enter:
          return DefaultOutputEnter;
        case VerbType.Exit:
          return DefaultOutputExit;
        case VerbType.Climb:
          return DefaultOutputClimb;
        case VerbType.Hit:
          return DefaultOutputHit;
        case VerbType.Move:
          return DefaultOutputMove;
        case VerbType.Speak:
          return DefaultOutputSpeak;
        default:
          return DefaultOutputFailure;
      }
    }

    /// <summary>
    /// Only Drop, Equip, Eat, Drink and Speak have their own failure text, with Eat and Drink
    /// sharing one; every other verb, Take included, gets the generic reply.
    /// </summary>
    public static string GetDefaultFailure(VerbType verb) {
      switch (verb) {
        case VerbType.Drop:
          return DefaultInventoryFailure;
        case VerbType.Equip:
          return DefaultEquipFailure;
        case VerbType.Eat:
        case VerbType.Drink:
          return DefaultConsumeFailure;
        case VerbType.Speak:
          return DefaultSpeakFailure;
        default:
          return DefaultOutputFailure;
      }
    }

    /// <summary>
    /// Example: verb Combine, a subject whose names[0] and Name are "apple" and an object "rope"
    /// give "How exactly does one combine an apple with a rope?". Articles come from names[0] while
    /// the sentence uses Name, so both objects must have at least one entry in names.
    /// </summary>
    public static string GetItemCheckFailure(InteractiveObject subject, InteractiveObject obj, VerbType verb) {
      return string.Format(DefaultItemCheckFailure, verb.ToString().ToLower(), GetArticle(subject.names[0]), subject.Name, GetArticle(obj.names[0]), obj.Name);
    }

    /// <summary>
    /// Chooses "an" only when the lowercased first letter is a, e, i, o or u, so "Egg" gives "an"
    /// and "key" gives "a"; null or empty input gives "a".
    /// </summary>
    private static string GetArticle(string followingWord) {
      if (followingWord.IsNullOrEmpty()) {
        return "a";
      }

      string firstChar = followingWord.Substring(0, 1).ToLower();
      string article = string.Empty;
      switch (firstChar) {
        case "a":
        case "e":
        case "i":
        case "o":
        case "u":
          article = "an";
          break;
        default:
          article = "a";
          break;
      }

      return article;
    }
}
}
