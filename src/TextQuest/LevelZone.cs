/*
 * Trigger volume that reports when the player enters or leaves a zone. The static currentZoneId is
 * shared by every zone, so ZoneEntered fires only when the player moves into a zone other than the
 * current one. Leaving the current zone resets currentZoneId to None. Triggers are ignored until
 * Initialize has waited one frame.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest
{
	public class LevelZone : MonoBehaviour
	{
		public LevelZoneId zoneId = LevelZoneId.None;
		public static LevelZoneId currentZoneId = LevelZoneId.None;

		public delegate void ZoneEvent(LevelZone zone);
		public event ZoneEvent ZoneEntered = delegate { };
		public event ZoneEvent ZoneExited = delegate { };

		private bool initialized = false;
		private int colId;
		private BoxCollider cachedCollider;



		private BoxCollider CachedCollider
		{
			get
			{
				// Fetched lazily and cached on first use.
				return cachedCollider ? cachedCollider : cachedCollider = GetComponent<BoxCollider>();
			}
		}

		public void Initialize()
		{
			StartCoroutine(InitializeDelay());
		}

		private bool ColliderInBounds(Collider col)
		{
			var pos = col.transform.position;
			if (pos.x > transform.position.x + CachedCollider.center.x + CachedCollider.bounds.extents.x + col.bounds.extents.x * 0.9f ||
				pos.x < transform.position.x + CachedCollider.center.x - CachedCollider.bounds.extents.x - col.bounds.extents.x * 0.9f)
				return false;
			if (pos.y > transform.position.y + CachedCollider.center.y + CachedCollider.bounds.extents.y + col.bounds.extents.y * 0.9f ||
				pos.y < transform.position.y + CachedCollider.center.y - CachedCollider.bounds.extents.y - col.bounds.extents.y * 0.9f)
				return false;
			if (pos.z > transform.position.z + CachedCollider.center.z + CachedCollider.bounds.extents.z + col.bounds.extents.z * 0.9f ||
				pos.z < transform.position.z + CachedCollider.center.z - CachedCollider.bounds.extents.z - col.bounds.extents.z * 0.9f)
				return false;

			return true;
		}

		IEnumerator InitializeDelay()
		{
			yield return null;
			initialized = true;
		}

		void OnTriggerEnter(Collider col)
		{
			if (col.tag == "Player" && initialized)
			{
				if (currentZoneId != zoneId)
				{
					currentZoneId = zoneId;
					if (initialized)
					{
						ZoneEntered(this);
					}
				}
			}
		}

		/// <summary>
		/// ZoneExited fires on every player exit, even when another zone has already become
		/// current.
		/// </summary>
		void OnTriggerExit(Collider col)
		{
			if (col.tag == "Player" && initialized)
			{
				if (currentZoneId == zoneId)
					currentZoneId = LevelZoneId.None;
				ZoneExited(this);
			}
		}
	}
}
