/*
 * Loads level flavor text from two CSV assets into serialized lists on a ScriptableObject, then
 * picks from them at runtime. UpdateFlavorText, reachable from the Inspector context menu,
 * rebuilds both lists. Description rows become LevelDescription objects, grouped by level into one
 * first-time text plus a pool of repeat descriptions. Text rows become LevelText entries kept in a
 * flat list. GetDescription and GetText choose by level, at random among the matches.
 */
using FendaTo.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class LevelDescription : ICsvSerializable
	{
		#region Header Values

		private const string LEVEL_ID = "LEVEL_ID";
		private const string SPAWN_ID = "SPAWN_ID";
		private const string FIRST_TIME = "FIRST_TIME";
		private const string TEXT = "TEXT";

		#endregion

		#region Properties

		public LevelId levelId;
		public SpawnPointId spawnId;
		public bool firstTime = false;
		public string text = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// With a null row the fields keep their initializers.
		/// </summary>
		public LevelDescription(Dictionary<string, string> row = null)
		{
			if (row != null)
			{
				FromCsv(row);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// An unknown level or spawn name falls back to None with a warning. A missing column
		/// throws KeyNotFoundException, and a FIRST_TIME value other than true or false (in any
		/// letter case) makes bool.Parse throw FormatException.
		/// </summary>
		public void FromCsv(Dictionary<string, string> row)
		{
			try
			{
				levelId = (LevelId)System.Enum.Parse(typeof(LevelId), row[LEVEL_ID]);
			}
			catch (System.ArgumentException)
			{
				levelId = LevelId.None;
				Debug.LogWarning(row[LEVEL_ID] + " is not a Level Id, setting to NONE");
			}

			try
			{
				spawnId = (SpawnPointId)System.Enum.Parse(typeof(SpawnPointId), row[SPAWN_ID]);
			}
			catch (System.ArgumentException)
			{
				spawnId = SpawnPointId.None;
				Debug.LogWarning(row[SPAWN_ID] + " is not a Spawn Id, setting to NONE");
			}

			firstTime = bool.Parse(row[FIRST_TIME]);
			text = row[TEXT];
		}

		public string ToCsv()
		{
			return string.Empty;
		}

		#endregion
	}

	[System.Serializable]
	public class LevelDescriptionCollection
	{
		public LevelId levelId;
		public string firstTimeText = string.Empty;
		public List<string> descriptions = new List<string>();
	}

	public class LevelFlavorText : ScriptableObject
	{
		#region Properties

		public TextAsset descriptionCsv;
		public TextAsset textCsv;

		public List<LevelDescriptionCollection> descriptions = new List<LevelDescriptionCollection>();
		public List<LevelText> texts = new List<LevelText>();

		#endregion

		#region Methods

		/// <summary>
		/// With firstTime set, returns the level's single first-time text. Otherwise returns a
		/// uniformly random entry from the level's pool, since the int Random.Range excludes its
		/// upper bound. An unknown level gives an empty string. A known level must have at least
		/// one repeat description, because indexing an empty list throws.
		/// </summary>
		public string GetDescription(LevelId level, SpawnPointId spawn, bool firstTime = false)
		{
			LevelDescriptionCollection found = descriptions.FirstOrDefault(l => l.levelId == level);
			string output = string.Empty;
			if (found != null)
			{
				if (firstTime)
				{
					output = found.firstTimeText;
				}
				else
				{
					output = found.descriptions[Random.Range(0, found.descriptions.Count)];
				}
			}

			return output;
		}

		/// <summary>
		/// Collects every LevelText for the level and returns one with equal odds. At least one
		/// must exist, because Random.Range(0, 0) returns 0 and indexing an empty list throws.
		/// </summary>
		public LevelText GetText(LevelId level)
		{
			LevelText returnValue = new LevelText();
			List<LevelText> levelTexts = new List<LevelText>();
			foreach (LevelText text in texts)
			{
				if (text.levelId == level)
				{
					levelTexts.Add(text);
				}
			}

			returnValue = levelTexts[Random.Range(0, levelTexts.Count)];

			return returnValue;
		}

		/// <summary>
		/// Clears and rebuilds from descriptionCsv, creating a collection the first time a level
		/// appears. Rows whose level didn't parse land in the None collection. If several
		/// first-time rows share a level, the last one wins.
		/// </summary>
		public void UpdateDescriptions()
		{
			descriptions.Clear();

			List<Dictionary<string, string>> parsedCsv = CsvParser.ParseCsvToDictionary(descriptionCsv.text);
			foreach (var row in parsedCsv)
			{
				LevelDescription ld = new LevelDescription(row);

				LevelDescriptionCollection collection = descriptions.FirstOrDefault(l => l.levelId == ld.levelId);
				if (collection == null)
				{
					collection = new LevelDescriptionCollection();
					collection.levelId = ld.levelId;
					descriptions.Add(collection);
				}

				if (ld.firstTime)
				{
					collection.firstTimeText = ld.text;
				}
				else
				{
					collection.descriptions.Add(ld.text);
				}
			}
		}

		/// <summary>
		/// Clears first so repeated updates don't duplicate entries.
		/// </summary>
		public void UpdateTexts()
		{
			texts.Clear();
			List<Dictionary<string, string>> parsedCsv = CsvParser.ParseCsvToDictionary(textCsv.text);
			foreach (var row in parsedCsv)
			{
				this.texts.Add(new LevelText(row));
			}
		}

		[ContextMenu("Update")]
		public void UpdateFlavorText()
		{
			UpdateDescriptions();
			UpdateTexts();
		}

		#endregion
	}

	[System.Serializable]
	public class LevelText : ICsvSerializable
	{
		#region Header Values

		private const string LEVEL_ID = "LEVEL_ID";
		private const string TEXT = "TEXT";
		private const string CHANCE = "CHANCE";

		#endregion

		#region Properties

		public LevelId levelId;
		public float chance;
		public string text = string.Empty;

		#endregion

		#region Constructors

		public LevelText(Dictionary<string, string> row = null)
		{
			if (row != null)
			{
				FromCsv(row);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Uses the same None fallback as LevelDescription for the level name. CHANCE is read with
		/// float.Parse, which follows the current culture's number format.
		/// </summary>
		public void FromCsv(Dictionary<string, string> row)
		{
			try
			{
				levelId = (LevelId)System.Enum.Parse(typeof(LevelId), row[LEVEL_ID]);
			}
			catch (System.ArgumentException)
			{
				levelId = LevelId.None;
				Debug.LogWarning(row[LEVEL_ID] + " is not a Level Id, setting to NONE");
			}

			text = row[TEXT];
			chance = float.Parse(row[CHANCE]);
		}

		public string ToCsv()
		{
			return string.Empty;
		}

		#endregion
	}
}
