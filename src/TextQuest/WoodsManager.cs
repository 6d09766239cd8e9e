/*
 * Builds the woods from pooled prefabs when the level finishes loading. It enables the woods post
 * effect and spawns the first section prefab at the origin together with its surroundings.
 * SpawnSection lays each section's chunks out on a 3 by 3 grid scaled by chunk size, then rotates
 * the section and places it at its grid offset times its own bounds size. Surrounding sections
 * fill the eight cells around the centre, and one frame later LayoutChunks places the first nine
 * chunks against the centre section again.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class WoodsManager : LevelManager 
	{
		public List<WoodsSection> sectionPrefabs = new List<WoodsSection> ();
		public List<WoodsChunk> chunkPrefabs = new List<WoodsChunk> ();
		
		private List<WoodsSection> sections = new List<WoodsSection> ();
		private List<WoodsChunk> chunks = new List<WoodsChunk> ();			
		
		/// <summary>
		/// Returns the first spawned section with the given id, or null if none was spawned.
		/// </summary>
		public WoodsSection GetSection (WoodsSectionId id)
		{
			return sections.FirstOrDefault (s => s.id == id);
		}

		/// <summary>
		/// Grid x maps to world x and grid y maps to world z, each scaled by the chunk's bounds
		/// size; height is taken from the section unchanged.
		/// </summary>
		private Vector3 GetChunkPosition (WoodsChunk chunk, WoodsSection section, Vector2 pos)
		{
			return new Vector3 ()
			{
				x = section.transform.position.x + (chunk.CalculateBounds ().size.x * pos.x),
				y = section.transform.position.y,
				z = section.transform.position.z + (chunk.CalculateBounds ().size.z * pos.y)
			};
		}

		private void SpawnSection (WoodsSectionId id, Vector2 offset, float rotation = 0.0f, bool spawnSurrounding = false)
		{
			WoodsSection section = PoolManager.Request<WoodsSection> (sectionPrefabs.FirstOrDefault (ws => ws.id == id));
			section.WoodReference = this;
			for (int i = 0; i < section.Chunks.Length; i++) 
			{
				WoodsChunk chunk = PoolManager.Request<WoodsChunk> (chunkPrefabs.FirstOrDefault (wc => wc.id == section.Chunks [i]), section.transform);
				// Index i fills a 3 by 3 grid row by row: i 0 gives (-1, 1), i 4 gives the centre
				// (0, 0), and i 8 gives (1, -1).
				chunk.transform.position = GetChunkPosition (chunk, section, new Vector2 (-1.0f + (i % 3).ToFloat (), 1.0f - (i / 3).ToFloat ()));
				
				chunks.Add (chunk);
			}
			
			section.GenerateBounds ();
			
			section.transform.Rotate (Vector3.up, rotation);
			
			// Placed after rotation and bounds generation; x and z are the section's bounds size
			// times the offset, and y is kept.
			section.transform.position = new Vector3 (section.CalculateBounds ().size.x * offset.x, section.transform.position.y, section.CalculateBounds ().size.z * offset.y);
			
			sections.Add (section);
			
			if (spawnSurrounding)
			{
				for (int i = 0; i < section.SurroundingSections.Length; i++) 
				{
					// Skips slot 4, the centre held by this section, so the eight neighbours fill
					// slots 0 to 3 and 5 to 8; for example, i 4 becomes slot 5, (1, 0).
					int index = i < 4 ? i : i + 1;

					Vector2 pos = new Vector2 (-1.0f + (index % 3).ToFloat (), 1.0f - (index / 3).ToFloat ());
					
					// Neighbours are spawned without spawnSurrounding, so the recursion stops
					// after one ring.
					SpawnSection (section.SurroundingSections [i], pos, section.SurroundingSectionRotations [i]);
				}
					
				StartCoroutine (LayoutChunks (section));
			}
		}
		
		private IEnumerator LayoutChunks (WoodsSection section)
		{
			yield return null;
			
			// The centre section adds its chunks before any neighbour, so indices 0 to 8 are its
			// chunks; the list must hold at least nine.
			for (int i = 0; i < 9; i++) 
			{
				chunks [i].transform.position = GetChunkPosition (chunks [i], section, new Vector2 (-1.0f + (i % 3).ToFloat (), 1.0f - (i / 3).ToFloat ()));
			}
		}
		
		public override void OnLevelLoadComplete (bool autosave = true)
		{
			base.OnLevelLoadComplete (autosave);
			
			PostProcessController.EnablePostEffect (PostProcessController.PostProcessId.Woods);
			
			// Requires at least one section prefab; the first one's id seeds the layout.
			SpawnSection (sectionPrefabs [0].id, new Vector2 (0.0f, 0.0f), 0.0f, true);
		}
	}
}
