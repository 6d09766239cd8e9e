using UnityEngine;

namespace FendaTo.TextQuest
{
	//Enum for difficulty
	public enum GameDifficulty : byte
	{
		Normal = 10,

		Sierra = 20,

		None = 30
	}

	//Enum for GameMode for input parsing
	public enum CustomGameType : byte
	{
		Classic = 10,

		Graphical = 20
	}
}
