/*
 * Abstract base that lets callers ask a surface for its ground type and fall message at a world
 * point.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public abstract class Ground : MonoBehaviour
	{
		#region Methods

		public abstract GroundType GetGroundType (Vector3 point);

		public abstract string GetFallMessage (Vector3 point);

		#endregion
	}
}
