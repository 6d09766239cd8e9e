using System;
using UnityEngine;

/// <summary>
/// Enum of all utilizable ways to display text and sound to the player, which can be either print or sound based.
/// </summary>
public enum OutputType : int
{
	#region -
	Default = 1,

	Custom = 2,

	Both = 3,

	Default_Fail = 4,

	Random_Response = 5,

	#endregion
};
