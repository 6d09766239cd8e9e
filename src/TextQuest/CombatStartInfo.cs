/*
 * Value type that groups an enemy, a level, two DataIds, a name and a music clip for starting
 * combat.
 */
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;
using TMPro;
using TMProExtension;

namespace FendaTo.TextQuest
{
	public struct CombatStartInfo
	{
		public EnemyId enemy;
		public LevelId level;

		public DataId defeatId;
		public DataId specialId;

		public string name;

		public AudioClip music;
	}
}
