using System;
using UnityEngine;

//Enum for determining sorting for queued words and (one day) reordering stuff.
public enum JointWordType : int
{
	/// <summary>
	/// Values are not powers of two beyond these two, and the enum is not Flags.
	/// </summary>
	Has_Pair = 1,//and, or, but
	Uses_Direction = 2,//then
};

namespace FendaTo.TextQuest
{
	#region Length, Speed, Timing & Misc.
	/// <summary>
	/// Each value is the power of two of its size: 2^9 = 512, 2^10 = 1024, 2^11 = 2048.
	/// </summary>
	public enum SubstanceTextureSize : byte
	{
		#region
		Low_512 = 9,
			
		Medium_1024 = 10,
			
		High_2048 = 11,
		#endregion
	};
	#endregion
}
