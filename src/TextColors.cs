using System;
using UnityEngine;

/// <summary>
/// Enum for special colors with their own assigned number that have it's own DefaultModule, meaning the player can
/// change their toggle color values.
/// </summary>
public enum TextColors : byte
{
	#region -

		Default = 0,
		White = 1,
		Red = 2,
		Orange = 3,
		Yellow = 4,
		Green = 5,
		Azure = 6,
		Blue = 7,
		Violet = 8,
		Pink = 9,
		Magenta = 10,
		Gold = 11,
		Silver = 12,
		Brown = 13,
		Light_Brown = 14,
		Tan = 15,
		DarkRed = 20,
		DarkOrange = 21,
		DarkYellow = 22,
		DarkGreen = 23,
		DarkBlue = 24,
		DarkPurple = 25,
		GrayRed = 30,
		GrayOrange = 31,
		GrayYellow = 32,
		GrayGreen = 33,
		GrayAzure = 34,
		GrayBlue = 35,
		GrayPurple = 36,
		GrayPink = 37,

	#endregion
};
