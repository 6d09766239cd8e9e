using UnityEngine;
using System;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Links a scene object to a game difficulty.
	/// </summary>
	[Serializable]
	public class DifficultyLogicInfo
	{
		/// <summary>
		/// Object tied to one difficulty; defaults to Normal.
		/// </summary>
		public GameObject targetObject;
		public GameDifficulty difficulty = GameDifficulty.Normal;
	}
}
