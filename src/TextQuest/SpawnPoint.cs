using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// The SpawnPoint class is used to keep track of where the player should spawn
	/// </summary>
	[AddComponentMenu("Text Quest/Environment/Spawn Point")]
	public class SpawnPoint : MonoBehaviour
	{
    
		/// <summary>
		/// Its integer cast is the value the player is spawned by, so changing enum values breaks
		/// existing spawn references.
		/// </summary>
		public SpawnPointId spawnPointId;
		public bool inDark;
        public LevelZoneId surroundingZone = LevelZoneId.None;

		/// <summary>
		/// Value corresponding to this SpawnPoint's corresponding SpawnPointId enum value.
		/// This value is use for communicating with the SceneController when spawning the player.
		/// </summary>
		public int SpawnValue
		{
			get
			{
				return (int)spawnPointId;
			}
		}

		void OnDrawGizmos()
		{
			Gizmos.color = Color.green;
			// Raised half a unit so the unit cube sits on the ground at the point.
			Gizmos.DrawWireCube(transform.position + new Vector3(0f,0.5f,0f), Vector3.one);
		}
	}
}
