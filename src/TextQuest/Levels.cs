/*
 * Identifiers for levels and for spawn points within them. LevelId is int-backed and groups
 * related areas in blocks, such as Magma_River at 100 with its rooms from 110 to 190. SpawnPointId
 * is byte-backed, so its values must stay within 0 to 255.
 */
using CinemaDirector;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public enum LevelId : int
	{
		#region -
		None = 0,

		Tutorial = 5,
		/// <summary>
		/// PauseView's quit path loads this level, paired with SpawnPointId.None.
		/// </summary>
		MainMenu = 10,

		Castle = 15,
		Sewers = 16,
		SewerCombat = 17,

		Plains = 20,
		Cabin = 21,

		NodWoods = 30,
		HerosGrove = 40,

		ForgottenGraveyard = 50,
		Nowhere = 51,

		Canyon = 60,
		Caves = 70,

		Magma_River = 100,
		MR_GuardTower = 110,
		MR_Shop = 120,
		MR_Bar = 130,
		MR_CaptainsRoom = 140,
		MR_Arena = 190,

		Terra_Lacus = 200,
		TL_CityHall = 210,
		TL_ThiefsDen = 220,

		Sub_Error = 300,
		IM_Peak = 310,

		Undercastle_Moat = 400,
		Undercastle = 410,
		Undercastle_Throne = 420,
		Undercastle_Treasury = 430,

		CastleExit = 500,

		Demo_End = 600,
		#endregion
	}

	public enum SpawnPointId : byte
	{
		#region -
		/// <summary>
		/// Passed when a level load needs no particular spawn point.
		/// </summary>
		None = 0,

		CastleEntrance = 5,
		CastleThrone = 6,
		CastleBedside = 7,

		SewerPassage = 10,
		SewerTroll = 11,
		SewerDrain = 12,

		Plains = 20,
		Plains_Cabin_Entrance = 21,
		Plains_Cabin_Window = 22,
		Plains_Cabin_Tree = 23,
		Plains_Forest = 25,
		Plains_Canyon = 26,

		Cabin_Entrance = 30,
		Cabin_Kitchen = 31,
		Cabin_Attic = 32,

		Forest_Plains = 35,
		Forest_Grove = 36,

		Grove = 40,

		Canyon_Plains = 50,
		Canyon_Caves = 51,

		Caves_Canyon = 60,
		Caves_Magma = 61,
		Caves_Lake = 62,
		Caves_Mount = 63,
		Caves_Castle = 64,

		Magma_Caves = 70,
		Magma_Arena = 71,

		Lake_Caves = 80,
		Lake_Ruins = 81,

		Maze_Caves = 90,

		Castle_Caves = 100,
		#endregion
	}
}
