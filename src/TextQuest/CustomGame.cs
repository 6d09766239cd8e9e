using System;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// A custom game file: its name, creator and type, plus every other entry of the file it was
    /// read from, which ToJson writes back unchanged.
    /// </summary>
    [Serializable]
    public class CustomGame : IJsonSerializable
    {
        private const string KEY_NAME = "game-name";
        private const string KEY_CREATOR = "game-creator";
        private const string KEY_TYPE = "game-type";

        public string gameName = string.Empty;
        public string gameCreator = string.Empty;
        public CustomGameType gameType = CustomGameType.Classic;

        private JsonObject gameJson = new JsonObject();

        /// <summary>
        /// A missing type reads as Classic.
        /// </summary>
        public void FromJson(JsonObject json)
        {
            gameJson = json;
            gameName = json.GetStringValue(KEY_NAME, string.Empty);
            gameCreator = json.GetStringValue(KEY_CREATOR, string.Empty);
            gameType = json.GetStringValue(KEY_TYPE, CustomGameType.Classic.ToString()).ToEnum<CustomGameType>();
        }

        /// <summary>
        /// A new object: the entries read by FromJson with the three fields' current values.
        /// </summary>
        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject();

            json.Add(KEY_NAME, gameName);
            json.Add(KEY_CREATOR, gameCreator);
            json.Add(KEY_TYPE, gameType.ToString());
            // Add skips ids already present, so the fields above win over the stored entries.
            foreach (var pair in gameJson.NameValuePairs)
            {
                json.Add(pair.Key.Value, pair.Value);
            }

            return json;
        }
    }
}
