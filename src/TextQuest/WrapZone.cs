using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Trigger box that sends the player leaving through one edge in at the opposite edge, of this
	/// zone or of the zone set as that edge's override, at the same distance inside as it was
	/// outside.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class WrapZone : MonoBehaviour
	{
		/// <summary>
		/// Zone whose max X edge is arrived at after leaving past min X; this zone when unset.
		/// </summary>
		public WrapZone wrapOverrideMaxX;
		public WrapZone wrapOverrideMinX;
		public WrapZone wrapOverrideMaxZ;
		public WrapZone wrapOverrideMinZ;
		/// <summary>
		/// The min Z override is entered turned round: from its max Z edge, mirrored in x, with the
		/// player's rotation flipped.
		/// </summary>
		public bool flipOverrideMinZ;

		private BoxCollider cachedCollider;

		protected BoxCollider CachedCollider
		{
			get { return cachedCollider ? cachedCollider : cachedCollider = GetComponent<BoxCollider>(); }
		}

		public float MinX { get { return CachedCollider.bounds.min.x; } }
		public float MaxX { get { return CachedCollider.bounds.max.x; } }
		public float MinZ { get { return CachedCollider.bounds.min.z; } }
		public float MaxZ { get { return CachedCollider.bounds.max.z; } }

		/// <summary>
		/// The world box of the zone.
		/// </summary>
		public Bounds CalculateBounds()
		{
			return CachedCollider.bounds;
		}

		/// <summary>
		/// Fits the trigger box around every renderer below the zone. Call while the zone is
		/// unrotated and unscaled; with no renderers the box is left as it is.
		/// </summary>
		public void GenerateBounds()
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			if (renderers.Length == 0)
			{
				return;
			}

			Bounds box = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++)
			{
				box.Encapsulate(renderers[i].bounds);
			}

			CachedCollider.isTrigger = true;
			CachedCollider.center = box.center - transform.position;
			CachedCollider.size = box.size;
		}

		/// <summary>
		/// Turns the target half a turn about the world up axis.
		/// </summary>
		protected virtual void FlipRotation(Transform target)
		{
			target.Rotate(Vector3.up, 180f, Space.World);
		}

		/// <summary>
		/// The side of the box the leaving player is on tells which edge it crossed; x edges are
		/// checked before z edges.
		/// </summary>
		protected virtual void OnTriggerExit(Collider col)
		{
			if (!col.CompareTag("Player"))
			{
				return;
			}

			Transform target = col.transform;
			Bounds bounds = CachedCollider.bounds;
			Vector3 position = target.position;
			Vector3 offset = position - bounds.center;
			WrapZone destination;
			bool flip = false;

			if (position.x <= bounds.min.x)
			{
				destination = wrapOverrideMaxX ? wrapOverrideMaxX : this;
				position = destination.CalculateBounds().center + offset;
				position.x = destination.MaxX - (bounds.min.x - target.position.x);
			}
			else if (position.x >= bounds.max.x)
			{
				destination = wrapOverrideMinX ? wrapOverrideMinX : this;
				position = destination.CalculateBounds().center + offset;
				position.x = destination.MinX + (target.position.x - bounds.max.x);
			}
			else if (position.z <= bounds.min.z)
			{
				destination = wrapOverrideMaxZ ? wrapOverrideMaxZ : this;
				position = destination.CalculateBounds().center + offset;
				position.z = destination.MaxZ - (bounds.min.z - target.position.z);
			}
			else if (position.z >= bounds.max.z)
			{
				destination = wrapOverrideMinZ ? wrapOverrideMinZ : this;
				if (flipOverrideMinZ && wrapOverrideMinZ)
				{
					flip = true;
					position = destination.CalculateBounds().center + new Vector3(-offset.x, offset.y, 0f);
					position.z = destination.MaxZ - (target.position.z - bounds.max.z);
				}
				else
				{
					position = destination.CalculateBounds().center + offset;
					position.z = destination.MinZ + (target.position.z - bounds.max.z);
				}
			}
			else
			{
				return;
			}

			target.position = position;
			if (flip)
			{
				FlipRotation(target);
			}
		}
	}
}
