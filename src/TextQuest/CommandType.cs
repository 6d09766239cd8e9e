using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	//Command Controls
	/// <summary>
	/// An enum for each built in command this engine already provides. None is used by the engine when a command is not
	/// recognised.
	/// </summary>
	public enum CommandType : byte
	{
		#region -

		None = 0,

		Inventory = 10,

		Verbs = 15,
		North = 20,
		South = 21,
		East = 22,
		West = 23,

		Save = 30,
		Load = 31,

		Help = 40,

		Hint = 45,

		Clear = 50,

		Jump = 60,

		#endregion
	};
}
