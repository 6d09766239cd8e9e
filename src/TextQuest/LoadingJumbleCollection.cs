/*
 * Builds per-level lists of word/output pairs from a JSON text asset and serves them by LevelId.
 * Refresh, also on the Inspector context menu, clears the list and looks up a top-level array for
 * each LevelId name. Each array element becomes a LoadingJumbleData, and levels with no array are
 * left out. GetData then returns the list for one level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class LoadingJumbleCollection : ScriptableObject
	{
		#region Properties
		public TextAsset json;
        public List<LevelData> data = new List<LevelData>();
		#endregion

		#region Methods
        [ContextMenu("Refresh")]
        public void Refresh()
        {
            GenerateData();
        }

		/// <summary>
		/// Returns the stored list itself, so changes made by the caller change this asset's data.
		/// An absent level gets a fresh empty list that isn't kept.
		/// </summary>
		public List<LoadingJumbleData> GetData(LevelId id)
		{
			LevelData value = data.FirstOrDefault(ld => ld.id == id);
			return value == null ? new List<LoadingJumbleData>() : value.data;
		}

        private void GenerateData()
        {
            data.Clear();
            // With no json assigned, the data stays empty after the clear.
            if (json != null)
            {
                JsonObject jsonData = JsonParser.Parse(json.text);
                string[] levelIds = EnumExtensions.GetNameValues<LevelId>();
                foreach(string id in levelIds)
                {
                    JsonArray array = jsonData.GetArray(id);
                    if (array == null)
                        continue;

                    LevelData ld = new LevelData();
                    ld.stringId = id;
                    ld.id = id.ToEnum<LevelId>();

                    for (int i = 0; i < array.Length; i++)
                    {
                        LoadingJumbleData lrd = new LoadingJumbleData(array.GetObjectAtIndex(i));
                        ld.data.Add(lrd);
                    }

                    data.Add(ld);
                }
            }
        }
		#endregion

		[System.Serializable]
        public class LevelData
        {
            public LevelId id;
            public string stringId = string.Empty;
            public List<LoadingJumbleData> data = new List<LoadingJumbleData>();
        }
	}

    [System.Serializable]
    public class LoadingJumbleData : IJsonSerializable
    {
        #region Constant Values
        private const string FIELD_WORD = "WORD";
        private const string FIELD_OUTPUT = "OUTPUT";
        #endregion

        #region Properties
        public string word = string.Empty;
        public string output = string.Empty;
        #endregion

        #region Constructors
        public LoadingJumbleData(JsonObject json = null)
        {
            if (json != null)
            {
                FromJson(json);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads WORD and OUTPUT. ToJson writes the same keys, so an object survives a round trip.
        /// </summary>
        public void FromJson(JsonObject json)
        {
            word = json.GetStringValue(FIELD_WORD);
            output = json.GetStringValue(FIELD_OUTPUT);
        }

        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject();

            json.Add(FIELD_WORD, new JsonString(word));
            json.Add(FIELD_OUTPUT, new JsonString(output));

            return json;
        }
        #endregion
    }
}
