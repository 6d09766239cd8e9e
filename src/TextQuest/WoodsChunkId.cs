/*
 * Byte identifiers for woods chunks, woods sections and a wrap type. Chunk values cluster in tens:
 * straight paths from 5, corners from 10, curves from 20, angles at 30, crossings and T-junctions
 * from 40, and special chunks from 50.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public enum WoodsChunkId : byte
	{
		#region -
		None = 0,
		Empty = 1,
		Basic = 2,

		PathHorizontal = 5,
		PathVertical = 6,
		PathAngledLeft = 7,
		PathAngledRight = 8,

		PathCornerTR = 10,
		PathCornerTL = 11,
		PathCornerBR = 12,
		PathCornerBL = 13,

		PathCurveUp = 20,
		PathCurveDown = 21,
		PathCurveLeft = 22,
		PathCurveRight = 23,

		PathAngleRight = 30,
		PathAngleLeft = 31,

		Cross = 40,
		T_Up = 41,
		T_Down = 42,
		T_Left = 43,
		T_Right = 44,

		Entrance = 50,
		Fork = 54,
		Spider = 55,
		Ghost = 60,
		Tomb = 65,
		#endregion
	}

	public enum WoodsSectionId : byte
	{
		#region -
		None = 0,
		Empty = 1,

		Basic_MinX = 10,
		Basic_MaxX = 11,
		Basic_MinZ = 12,
		Basic_MaxZ = 13,

		Entrance = 50,
		Cross = 60,
		Fork = 70,
		Spider = 80,
		#endregion
	}

	public enum WoodsWrapType : byte
	{
		None = 0,
		/// <summary>
		/// An alias of None: both are zero and compare as equal.
		/// </summary>
		Empty = None,
		Self = 5,
		Target = 10,
	}
}
