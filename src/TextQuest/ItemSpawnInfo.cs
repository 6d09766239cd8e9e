/*
 * Serializable record pairing a spawn point with an item id, difficulty and data id.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
[System.Serializable]
public class ItemSpawnInfo {
	public Transform spawnPoint;
	public ItemId itemId = ItemId.None;
	public GameDifficulty difficultyExclusive = GameDifficulty.None;
	public DataId dataVariableId = DataId.None;
}
}
