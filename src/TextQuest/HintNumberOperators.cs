using System;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Enum for all possible requirements needed by player progress for attempting verbs.
	/// </summary>
	public enum HintNumberOperators : byte
	{
		#region -

		Equals = 10,
		EQUAL = 10,
			
		Less = 20,
			
		LessOrEqual = 25,
			
		Greater = 30,
			
		GreaterOrEqual = 35,

		#endregion
	};
}
