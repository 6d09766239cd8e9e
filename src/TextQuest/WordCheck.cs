/*
 * One word-specific reply for a verb: the trigger word, the verb and the output, all kept as plain
 * strings and loaded from or saved to JSON under the WORD, VERB and OUTPUT keys.
 */
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System;
using FendaTo.Common;

namespace FendaTo.TextQuest {
[Serializable]
public class WordCheck : IJsonSerializable {
    public string word = string.Empty;
    public string verb = string.Empty;
    public string output = "Output";

    /// <summary>
    /// Without JSON the fields keep their defaults: empty word and verb, and an output of "Output".
    /// </summary>
    public WordCheck(JsonObject json = null) {
      if (json != null) {
        this.FromJson(json);
      }
    }

    #region IJsonSerializable implementation
    public void FromJson(JsonObject json) {
      this.word = json.GetStringValue(InteractiveObjectUtility.WORD_CHECK_WORD);
      this.verb = json.GetStringValue(InteractiveObjectUtility.WORD_CHECK_VERB);
      this.output = json.GetStringValue(InteractiveObjectUtility.WORD_CHECK_OUTPUT);
    }

    public JsonObject ToJson() {
      JsonObject json = new JsonObject();
      json.Add(InteractiveObjectUtility.WORD_CHECK_WORD, new JsonString(this.word));
      json.Add(InteractiveObjectUtility.WORD_CHECK_VERB, new JsonString(this.verb));
      json.Add(InteractiveObjectUtility.WORD_CHECK_OUTPUT, new JsonString(this.output));
      return json;
    }
    #endregion
}
}
