/*
 * Follows the same pattern as the jumble collection, but for LoadingRaceData. Refresh rebuilds a
 * per-level list from the top-level arrays of a JSON asset whose keys are LevelId names, and
 * GetData looks a level up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class LoadingRaceCollection : ScriptableObject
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
		/// Gives the stored list by reference, or a new empty list that isn't saved when the level
		/// has no entry.
		/// </summary>
		public List<LoadingRaceData> GetData(LevelId id)
		{
			LevelData value = data.FirstOrDefault(ld => ld.id == id);
			return value == null ? new List<LoadingRaceData>() : value.data;
		}

        /// <summary>
        /// Clears before parsing, so a refresh with no json assigned leaves the collection empty.
        /// </summary>
        private void GenerateData()
        {
            data.Clear();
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
                        LoadingRaceData lrd = new LoadingRaceData(array.GetObjectAtIndex(i));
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
            public List<LoadingRaceData> data = new List<LoadingRaceData>();
        }
	}
}
