/*
 * Holds a phrase and its matching output text, and moves them to and from JSON under the PHRASE
 * and OUTPUT keys. Both methods use the same field constants, so a ToJson result reloads through
 * FromJson.
 */
using System;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    [Serializable]
    public class LoadingRaceData
    {
        const string FIELD_PHRASE = "PHRASE";
        const string FIELD_OUTPUT = "OUTPUT";

        public string phrase = string.Empty;
        public string output = string.Empty;

        /// <summary>
        /// Without JSON, both fields stay empty strings.
        /// </summary>
        public LoadingRaceData(JsonObject json = null)
        {
            if (json != null)
                FromJson(json);
        }

        public void FromJson(JsonObject json)
        {
            this.phrase = json.GetStringValue(FIELD_PHRASE);
            this.output = json.GetStringValue(FIELD_OUTPUT);
        }

        public JsonObject ToJson()
        {
            var obj = new JsonObject();
            obj.Add(FIELD_PHRASE, new JsonString(phrase));
            obj.Add(FIELD_OUTPUT, new JsonString(output));
            return obj;
        }
    }
}
