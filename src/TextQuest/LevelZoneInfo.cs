/*
 * Describes a zone volume as an axis-aligned box in world space. CalculateBounds fits the box
 * around the mesh renderers under zoneParent, skipping ignored branches, then widens it by
 * per-axis padding. The result is stored in serialized min and max fields, from which Center,
 * Bounds and the point properties are derived. LevelManager.UpdateZones uses the result to size
 * the zone's trigger collider.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections.Generic;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class LevelZoneInfo
	{
		[Tooltip("The parent transform of the zone.\n\nZone bounds are calculated from the bounds of this object's children.")]
		public Transform zoneParent;
		public LevelZoneId id = LevelZoneId.None;
		public bool viewZone;
		public Color zoneColor = Color.red;
		/// <summary>
		/// Per-axis padding: x is subtracted from the minimum and y is added to the maximum.
		/// </summary>
		public Vector2 paddingX = Vector2.zero;
		public Vector2 paddingY = Vector2.zero;
		public Vector2 paddingZ = Vector2.zero;
		public List<Transform> ignoreTransforms = new List<Transform>();
		[SerializeField] private float minX;
		[SerializeField] private float maxX;
		[SerializeField] private float minY;
		[SerializeField] private float maxY;
		[SerializeField] private float minZ;
		[SerializeField] private float maxZ;


		public LevelZoneInfo(Vector3 min, Vector3 max)
		{
			minX = min.x;
			minY = min.y;
			minZ = min.z;
			maxX = max.x;
			maxY = max.y;
			maxZ = max.z;
		}

		public float MinX{get { return minX; }}
		public float MaxX { get { return maxX; } }
		public float MinY { get { return minY; } }
		public float MaxY { get { return maxY; } }
		public float MinZ { get { return minZ; } }
		public float MaxZ { get { return maxZ; } }

		public Vector3 Center {
			get{ 
				// Midpoint on each axis; for example, minX -1 and maxX 12 give x 5.5.
				return new Vector3 (minX + (maxX - minX)/2.0f, minY + (maxY - minY)/2.0f, minZ + (maxZ - minZ)/2.0f);
			}
		}

		public Bounds Bounds
		{
			get
			{
				Bounds bounds = new Bounds();
				bounds.SetMinMax(new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ));
				return bounds;
			}
		}

		public Vector3 MinPoint
		{
			get { return Bounds.min; }
		}

		public Vector3 MaxPoint
		{
			get { return Bounds.max; }
		}

		/// <summary>
		/// Uses a physics overlap to check whether any collider in the box sits on the hero's own
		/// transform. Colliders on the hero's child objects do not count.
		/// </summary>
		public bool ContainsPlayer()
		{
			if(Global.HeroReference != null)
			{
				var cols = Physics.OverlapBox(Bounds.center, Bounds.extents);
				foreach(var col in cols)
				{
					if(col.transform == Global.Hero.transform)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Starts from zero, so an unset zoneParent yields an empty box at the origin. The valid
		/// flags let the first used renderer seed each value, including renderers on inactive
		/// children. If no renderer is used, the values stay zero and only padding is applied.
		/// Example: renderers spanning x 0 to 10 with paddingX (1, 2) give minX -1 and maxX 12.
		/// </summary>
		public Bounds CalculateBounds()
		{
			minX = 0;
			minY = 0;
			minZ = 0;
			maxX = 0;
			maxY = 0;
			maxZ = 0;
			if(zoneParent != null)
			{
				var renderers = zoneParent.GetComponentsInChildren<MeshRenderer>(true);
				bool validMinX = false;
				bool validMinY = false;
				bool validMinZ = false;
				bool validMaxX = false;
				bool validMaxY = false;
				bool validMaxZ = false;

				for(int r = 0; r < renderers.Length; r++)
				{
					if (!UseTransform(renderers[r].GetComponent<Transform>()))
						continue;
					if(!validMinX || minX > renderers[r].bounds.min.x)
					{
						minX = renderers[r].bounds.min.x;
						validMinX = true;
					}

					if(!validMinY || minY > renderers[r].bounds.min.y)
					{
						minY = renderers[r].bounds.min.y;
						validMinY = true;
					}

					if(!validMinZ || minZ > renderers[r].bounds.min.z)
					{
						minZ = renderers[r].bounds.min.z;
						validMinZ = true;
					}

					if(!validMaxX || maxX < renderers[r].bounds.max.x)
					{
						maxX = renderers[r].bounds.max.x;
						validMaxX = true;
					}

					if(!validMaxY || maxY < renderers[r].bounds.max.y)
					{
						maxY = renderers[r].bounds.max.y;
						validMaxY = true;
					}

					if(!validMaxZ || maxZ < renderers[r].bounds.max.z)
					{
						maxZ = renderers[r].bounds.max.z;
						validMaxZ = true;
					}
				}

				minX -= paddingX.x;
				minY -= paddingY.x;
				minZ -= paddingZ.x;
				maxX += paddingX.y;
				maxY += paddingY.y;
				maxZ += paddingZ.y;
			}
			return Bounds;
		}

		/// <summary>
		/// Walks from the renderer up to, but not including, zoneParent. Any ignored transform on
		/// that path excludes the renderer, so ignoring one transform drops its whole branch.
		/// </summary>
		private bool UseTransform(Transform target)
		{
			for (var t = target; t != null && t != zoneParent; t = t.parent)
			{
				if (ignoreTransforms.Contains(t))
					return false;
			}
			return true;
		}
	}
}
