/*
 * Returns the ground type and fall-death message set in the Inspector, ignoring the queried point,
 * so every point on this object reports the same values.
 */
using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	[AddComponentMenu("Text Quest/Environment/Ground/Basic Ground")]
	/// <summary>
	/// Simple ground component that returns the type specified.
	/// </summary>
	public class BasicGround : Ground
	{
		#region Variables

		public GroundType groundType;
		/// <summary>
		/// GetFallMessage returns this text for any point unless it is changed in the Inspector.
		/// </summary>
		public string fallDeathMessage = "The ground might not like you, but you were dying to meet it.";

		#endregion
		
		#region Methods

		public override GroundType GetGroundType (Vector3 point)
		{
			return groundType;
		}

		public override string GetFallMessage (Vector3 point)
		{
			return fallDeathMessage;
		}
		
		#endregion
	}
}
