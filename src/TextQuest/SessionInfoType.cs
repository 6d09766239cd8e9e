using System;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Collection types from 100 up are kept apart from the scalar value types.
	/// </summary>
	public enum SessionInfoType : byte
	{
		#region -

		Session = 10,

		Float = 20,

		Int = 30,

		Bool = 40,
		VALUE = Bool,

		String = 50,

		Inventory = 100,

		Dropped_Items = 110,

		#endregion
	};
}
