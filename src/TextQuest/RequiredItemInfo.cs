/*
 * Describes an item a verb needs: which item, whether it must be equipped, the alwaysRequire flag,
 * the reply to show and an optional data flag, stored in JSON under the REQUIRED_ITEM keys.
 * Verb.RequiresItem and Verb.GetRequiredItemInfo search a list of these by item identifier.
 */
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
[Serializable]
public class RequiredItemInfo : IJsonSerializable {
  public ItemId item = ItemId.None;
  public bool requireEquipped = false;
  public bool alwaysRequire = false;
  public string output = string.Empty;
  public DataId dataId = DataId.None;
  /// <summary>
  /// Private with SerializeField so the Unity inspector can set it while other code only reads it
  /// through Verb; FromJson is the only other writer.
  /// </summary>
  [SerializeField] private VerbType verb;
  
  public RequiredItemInfo(JsonObject json = null) {
    if (json != null) {
      this.FromJson(json);
    }
  }

  public VerbType Verb {
    get {
      return verb;
    }
  }

  #region IJsonSerializable implementation
  public void FromJson(JsonObject json) {
    this.item = CollectionManager.Find<ItemId>(json.GetStringValue(InteractiveObjectUtility.REQUIRED_ITEM_ID));
    this.verb = json.GetStringValue(InteractiveObjectUtility.REQUIRED_ITEM_VERB).ToEnum<VerbType>();
    this.output = json.GetStringValue(InteractiveObjectUtility.REQUIRED_ITEM_OUTPUT);
    this.requireEquipped = json.GetBoolValue(InteractiveObjectUtility.REQUIRED_ITEM_REQUIRE_EQUIPPED);
    this.alwaysRequire = json.GetBoolValue(InteractiveObjectUtility.REQUIRED_ITEM_ALWAYS_REQUIRE);
    // A null or empty DATA_ID maps to DataId.None, and ToJson writes None as an empty string, so
    // the two methods agree on an unset flag.
    string dataId = json.GetStringValue(InteractiveObjectUtility.REQUIRED_ITEM_DATA_ID);
    this.dataId = dataId.IsNullOrEmpty() ? DataId.None : CollectionManager.Find<DataId>(dataId);
  }

  public JsonObject ToJson() {
    JsonObject json = new JsonObject();
    json.Add(InteractiveObjectUtility.REQUIRED_ITEM_ID, new JsonString(this.item.name));
    json.Add(InteractiveObjectUtility.REQUIRED_ITEM_VERB, new JsonString(this.verb.ToString()));
    json.Add(InteractiveObjectUtility.REQUIRED_ITEM_OUTPUT, new JsonString(this.output));
    json.Add(InteractiveObjectUtility.REQUIRED_ITEM_REQUIRE_EQUIPPED, new JsonBool(this.requireEquipped));
    json.Add(InteractiveObjectUtility.REQUIRED_ITEM_ALWAYS_REQUIRE, new JsonBool(this.alwaysRequire));
    json.Add(InteractiveObjectUtility.REQUIRED_ITEM_DATA_ID, new JsonString(this.dataId == DataId.None ? string.Empty : this.dataId.name));
    return json;
  }
  #endregion
}
}
