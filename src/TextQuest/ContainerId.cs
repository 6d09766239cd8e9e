/*
 * Byte identifiers for containers: None is zero and Castle_Chest is five.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public enum ContainerId : byte
	{
		#region -
		None = 0,

		Castle_Chest = 5,
		#endregion
	}
}
