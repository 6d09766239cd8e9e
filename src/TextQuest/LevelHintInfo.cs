/*
 * Holds one level hint read from a JSON row: its id, text, difficulty, zone and the criteria that
 * gate it. Each row yields at most one HintCriteria, built according to the criteria type. Bool
 * and string values are compared directly, while int and float values use a comparison operator.
 * LevelManager merges rows that share an id into one hint. ShowHint is true only when every
 * criterion holds, and is also true when there are none.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections.Generic;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class LevelHintInfo : IJsonSerializable
	{
		private const string HINT_ID = "HINT_ID";
		private const string CRIT_ID = "CRITERIA_ID";
		private const string CRIT_TYPE = "CRITERIA_TYPE";
		private const string CRIT_COMP = "CRITERIA_COMPARISON";
		private const string CRIT_VALUE = "CRITERIA_VALUE";

		private const string HINT_DIFFICULTY = "DIFFICULTY";
		private const string HINT_ZONE = "ZONE";
		private const string HINT = "HINT";


		public List<HintCriteria> criteria = new List<HintCriteria>();
		public GameDifficulty difficulty = GameDifficulty.None;
		public LevelZoneId zone = LevelZoneId.None;
		public string hint = string.Empty;

		private string hintId = string.Empty;

		public LevelHintInfo(JsonObject json = null)
		{
			if (json != null)
				FromJson(json);
		}

		public string HintId { get { return hintId; } }

		public bool ShowHint
		{
			get
			{
				foreach (var c in criteria)
				{
					if (!c.CriteriaValue)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Reads every field by its key. A criteria type other than Bool, String, Int or Float
		/// produces no criterion, so nothing is added to the list. The zone is looked up by name
		/// through CollectionManager.
		/// </summary>
		public void FromJson(JsonObject json)
		{
			string id = json.GetStringValue(HINT_ID);
			DataId critId = CollectionManager.Find<DataId>(json.GetStringValue(CRIT_ID));
			SessionInfoType type = json.GetStringValue(CRIT_TYPE).ToEnum<SessionInfoType>();
			HintNumberOperators op = json.GetStringValue(CRIT_COMP).ToEnum<HintNumberOperators>();
			GameDifficulty diff = json.GetStringValue(HINT_DIFFICULTY).ToEnum<GameDifficulty>();
			string zone = json.GetStringValue(HINT_ZONE);
			string hintText = json.GetStringValue(HINT);

			HintCriteria criteria = null;
			// Only Int and Float criteria receive the comparison operator; Bool and String
			// criteria carry their parsed value alone.
			switch(type)
			{
				case SessionInfoType.Bool:
					criteria = new HintCriteria(critId, type, json.GetStringValue(CRIT_VALUE).ToBool());
					break;
				case SessionInfoType.String:
					criteria = new HintCriteria(critId, type, json.GetStringValue(CRIT_VALUE));
					break;
				case SessionInfoType.Int:
					criteria = new HintCriteria(critId, type, op, json.GetStringValue(CRIT_VALUE).ToInt());
					break;
				case SessionInfoType.Float:
					criteria = new HintCriteria(critId, type, op, json.GetStringValue(CRIT_VALUE).ToFloat());
					break;
			}

			hintId = id;
			if (criteria != null)
				this.criteria.Add(criteria);
			difficulty = diff;
			this.zone = CollectionManager.Find<LevelZoneId>(zone);
			hint = hintText;
		}

		public JsonObject ToJson()
		{
			return new JsonObject();
		}
	}
}
