using System;
using UnityEngine;

//Direction
/// <summary>
/// Enumerator for each direction, used when someone is facing a different direction in the world, and to decide what
/// way to go towards.
/// </summary>
[Flags]
public enum DirectionType : int
{
	#region -

		None = 0,
		Up = 1,
		Down = 2,
		Left = 4,
		Right = 8,
		In = 16,
		Out = 32,
		Clockwise = 64,
		Counterclockwise = 128,

		#endregion
};
