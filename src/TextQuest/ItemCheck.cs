/*
 * One item-specific reply for a verb: an item identifier, the verb as plain text and the output,
 * loaded from and saved to JSON under the ITEM, VERB and OUTPUT keys.
 */
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
[Serializable]
public class ItemCheck : IJsonSerializable {
    public ItemId itemId = ItemId.None;
    public string verb = string.Empty;
    public string output = "Output";

    public ItemCheck(JsonObject json = null) {
      if (json != null) {
        this.FromJson(json);
      }
    }

    #region IJsonSerializable implementation
    public void FromJson(JsonObject json) {
      // The item is saved by its name and resolved back through CollectionManager on load, so a
      // save and reload round-trips through itemId.name; the verb stays an unparsed string.
      this.itemId = CollectionManager.Find<ItemId>(json.GetStringValue(InteractiveObjectUtility.ITEM_CHECK_ITEM));
      this.verb = json.GetStringValue(InteractiveObjectUtility.ITEM_CHECK_VERB);
      this.output = json.GetStringValue(InteractiveObjectUtility.ITEM_CHECK_OUTPUT);
    }

    public JsonObject ToJson() {
      JsonObject json = new JsonObject();
      json.Add(InteractiveObjectUtility.ITEM_CHECK_ITEM, new JsonString(this.itemId.name));
      json.Add(InteractiveObjectUtility.ITEM_CHECK_VERB, new JsonString(this.verb));
      json.Add(InteractiveObjectUtility.ITEM_CHECK_OUTPUT, new JsonString(this.output));
      return json;
    }
    #endregion
}
}
