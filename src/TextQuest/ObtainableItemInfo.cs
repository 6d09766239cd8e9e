/*
 * Describes an item tied to a verb: which item, how many, whether it is given only once, the reply
 * to show and an optional data flag, stored in JSON under the OBTAINABLE_ITEM keys of
 * InteractiveObjectUtility. The constructor leaves the field defaults in place when no JSON is
 * given.
 */
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
[Serializable]
public class ObtainableItemInfo : IJsonSerializable {
  public ItemId item = ItemId.None;
  public int amount = 0;
  public bool obtainOnce = true;
  public string output = string.Empty;
  public DataId dataId = DataId.None;
  /// <summary>
  /// Private with SerializeField so the Unity inspector can set it while other code only reads it
  /// through Verb; FromJson is the only other writer.
  /// </summary>
  [SerializeField] private VerbType verb;
  
  public ObtainableItemInfo(JsonObject json = null) {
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
    this.item = CollectionManager.Find<ItemId>(json.GetStringValue(InteractiveObjectUtility.OBTAINABLE_ITEM_ID));
    this.verb = json.GetStringValue(InteractiveObjectUtility.OBTAINABLE_ITEM_VERB).ToEnum<VerbType>();
    this.output = json.GetStringValue(InteractiveObjectUtility.OBTAINABLE_ITEM_OUTPUT);
    this.amount = json.GetIntValue(InteractiveObjectUtility.OBTAINABLE_ITEM_AMOUNT);
    this.obtainOnce = json.GetBoolValue(InteractiveObjectUtility.OBTAINABLE_ITEM_OBTAIN_ONCE);
    // A null or empty DATA_ID becomes DataId.None without a lookup, and ToJson writes None back as
    // an empty string, so an unset flag survives a save and reload.
    string dataId = json.GetStringValue(InteractiveObjectUtility.OBTAINABLE_ITEM_DATA_ID);
    this.dataId = dataId.IsNullOrEmpty() ? DataId.None : CollectionManager.Find<DataId>(dataId);
  }

  public JsonObject ToJson() {
    JsonObject json = new JsonObject();
    json.Add(InteractiveObjectUtility.OBTAINABLE_ITEM_ID, new JsonString(this.item.name));
    json.Add(InteractiveObjectUtility.OBTAINABLE_ITEM_VERB, new JsonString(this.verb.ToString()));
    json.Add(InteractiveObjectUtility.OBTAINABLE_ITEM_OUTPUT, new JsonString(this.output));
    json.Add(InteractiveObjectUtility.OBTAINABLE_ITEM_AMOUNT, new JsonNumber(this.amount));
    json.Add(InteractiveObjectUtility.OBTAINABLE_ITEM_OBTAIN_ONCE, new JsonBool(this.obtainOnce));
    json.Add(InteractiveObjectUtility.OBTAINABLE_ITEM_DATA_ID, new JsonString(this.dataId == DataId.None ? string.Empty : this.dataId.name));
    return json;
  }
  #endregion
}
}
