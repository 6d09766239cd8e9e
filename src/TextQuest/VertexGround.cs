/*
 * Finds the ground type at a world point from the mesh's vertex colours. The point is turned into
 * a direction from the object's local origin. The vertex whose normalized position lies nearest
 * that direction supplies a colour. Each info entry is then scored with
 * ColorExtensions.InverseLerp from black to its colour, and the entry with the lowest score gives
 * the type.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections.Generic;

namespace FendaTo.TextQuest
{
	[AddComponentMenu("Text Quest/Environment/Ground/Vertex")]
	public class VertexGround : Ground
	{
		private VertexColorStream cachedColorStream;

		public List<VertexGroundInfo> info = new List<VertexGroundInfo>();

		/// <summary>
		/// Fetches the VertexColorStream lazily. Unity's boolean test on the component makes it
		/// fetch again if the cached one was destroyed.
		/// </summary>
		private VertexColorStream CachedColorStream {
			get {
				if (cachedColorStream) {
					return cachedColorStream;
				}

				return cachedColorStream = GetComponent<VertexColorStream>();
			}
		}

		public override GroundType GetGroundType(Vector3 point)
		{
			Vector3[] vertices = CachedColorStream.getVertices();
			Color[] colors = CachedColorStream.getColors();
			// Only direction counts, not distance: a point and a vertex at different radii but
			// along the same ray from the origin compare as equal.
			Vector3 direction = transform.InverseTransformPoint (point).normalized;
			float closestDistance = float.PositiveInfinity;
			int closestIndex = 0;
			for (int i = 0; i < vertices.Length; i++) 
			{
				float newDistance = Vector3.Distance (vertices [i].normalized, direction);
				if (newDistance < closestDistance) 
				{
					closestDistance = newDistance;
					closestIndex = i;
				}
			}

			Color color = colors [closestIndex];

			List<float> values = new List<float> ();
			for (int k = 0; k < info.Count; k++) 
			{
				values.Add (ColorExtensions.InverseLerp (Color.black, info [k].color, color, true));
			}

			// info must contain at least one entry. When scores tie, IndexOf returns the first
			// entry holding the minimum.
			closestIndex = values.IndexOf (Mathf.Min (values.ToArray ()));
			VertexGroundInfo groundInfo = info [closestIndex];

			// A null entry in info falls back to Rock.
			return groundInfo == null ? GroundType.Rock : groundInfo.type;
		}

		/// <summary>
		/// Returns an empty string for every point.
		/// </summary>
		public override string GetFallMessage(Vector3 point)
		{
			return string.Empty;
		}
	}
}
