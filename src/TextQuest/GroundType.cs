/*
 * Ground surfaces without explicit values, so they run from Grass 0 to Metal 6.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public enum GroundType : byte
	{
		Grass,
		Dirt,
		Wood,
		Carpet,
		Rock,
		Water,
		Metal
	}
}
