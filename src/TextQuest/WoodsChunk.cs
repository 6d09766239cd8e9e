/*
 * Computes world-space, axis-aligned bounds enclosing every MeshRenderer under this chunk,
 * including inactive ones. Each axis tracks its own min and max, and per-axis flags let the first
 * renderer seed the values instead of comparing against the starting zeros. WoodsManager uses the
 * size to space chunks in a grid.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class WoodsChunk : MonoBehaviour
	{
		public WoodsChunkId id;
		
		public Bounds CalculateBounds ()
		{
			float minX = 0.0f, minY = 0.0f, minZ = 0.0f, maxX = 0.0f, maxY = 0.0f, maxZ = 0.0f;

			MeshRenderer [] mesh = GetComponentsInChildren<MeshRenderer> (true);
			
			bool xSetMin = false, ySetMin = false, zSetMin = false;
			bool xSetMax = false, ySetMax = false, zSetMax = false;
			
			for (int i = 0; i < mesh.Length; i++) 
			{
				// Without the flag, a chunk lying only at positive x would keep minX at 0. With
				// renderers spanning x 2 to 5 and 3 to 8, the result is min 2 and max 8.
				if (!xSetMin || minX > mesh [i].bounds.min.x) 
				{
					minX = mesh [i].bounds.min.x;
					
					xSetMin = true;
				}
				
				if (!ySetMin || minY > mesh [i].bounds.min.y) 
				{
					minY = mesh [i].bounds.min.y;
					
					ySetMin = true;
				}
				
				if (!zSetMin || minZ > mesh [i].bounds.min.z) 
				{
					minZ = mesh [i].bounds.min.z;
					
					zSetMin = true;
				}
				
				if (!xSetMax || maxX < mesh [i].bounds.max.x)
				{
					maxX = mesh [i].bounds.max.x;
					
					xSetMax = true;
				}
				
				if (!ySetMax || maxY < mesh [i].bounds.max.y)
				{
					maxY = mesh [i].bounds.max.y;
					
					ySetMax = true;
				}
				
				if (!zSetMax || maxZ < mesh [i].bounds.max.z)
				{
					maxZ = mesh [i].bounds.max.z;
					
					zSetMax = true;
				}
			}
			
			// With no renderers, no flag is ever set and the bounds collapse to zero size at the
			// origin.
			Bounds bound = new Bounds ();
			bound.SetMinMax (new Vector3 (minX, minY, minZ), new Vector3 (maxX, maxY, maxZ));
			
			return bound;
		}
	}
}
