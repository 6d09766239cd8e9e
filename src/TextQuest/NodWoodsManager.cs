/*
 * Runs the woods maze, where the order of paths taken matters. At load, every WoodsPath in the
 * scene reports entries to OnPathEntered, which appends the path and checks the letter string
 * built from the paths. A full case-insensitive match with a sequence loads that sequence's
 * target. A string that is still a prefix of some sequence warps the hero to the path's target.
 * Anything else clears the history and sends the player to failScene.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections;
using System.Collections.Generic;

namespace FendaTo.TextQuest
{
	public class NodWoodsManager : LevelManager 
	{
		[System.Serializable]
		public class WoodsPathSequence
		{
			public LevelId sequenceTarget;
			public SpawnPointId spawnPoint;

			public string pathSequence = "HERO";
		}

		public LevelId failScene = LevelId.Plains;

		public SpawnPointId failSpawnPoint = SpawnPointId.Plains_Forest;

		public WoodsPathSequence [] pathSequences = new WoodsPathSequence [0];
		
		public WoodsPath [] paths = new WoodsPath [0];
		
		private List<WoodsPath> usedPaths = new List<WoodsPath> ();
		
		/// <summary>
		/// Concatenates the pathLetter of each entered path in order, for example "HE" after
		/// entering the H path and then the E path.
		/// </summary>
		private string PathTaken {
			get {
				string taken = string.Empty;
				for (int i = 0; i < usedPaths.Count; i++) 
				{
					taken += usedPaths [i].pathLetter;
				}
				
				return taken;
			}
		}
		
		private void CheckPaths (WoodsPath path)
		{
			foreach (WoodsPathSequence sequence in pathSequences) 
			{
				// A full match clears the history and hands off to the scene loader with player
				// control off.
				if (PathTaken.ToUpper () == sequence.pathSequence.ToUpper ())
				{
					usedPaths.Clear ();
					
					Global.SetPlayerControl (false);
					TextQuestSceneLoader.LoadScene (sequence.sequenceTarget, sequence.spawnPoint);
					
					return;
				}
				
				char[] taken = PathTaken.ToCharArray ();
					
				char[] sequenceChars = sequence.pathSequence.ToCharArray ();
					
				// Prefix test. With "HERO", a taken "HE" matches at every index up to the last and
				// warps the hero; "HX" breaks at index 1. A taken string longer than the sequence
				// breaks at the sequence's length.
				for (int i = 0; i < taken.Length; i++) 
				{
					if (i >= sequenceChars.Length || taken [i].ToString ().ToUpper () != sequenceChars [i].ToString ().ToUpper ())
					{
						break;
					}
					else
					{
						if (i == taken.Length - 1)
						{
							StartCoroutine (WarpHero (path));
							
							return;
						}
					}
				}
			}

			// Reached only when no sequence matched fully or as a prefix.
			usedPaths.Clear ();
			TextQuestSceneLoader.LoadScene (failScene, failSpawnPoint);
		}
		
		private void OnPathEntered (WoodsPath path)
		{
			usedPaths.Add (path);
			CheckPaths (path);
		}
		
		/// <summary>
		/// Control stays off through the 2-second fade out. The hero is moved to the path target
		/// while the screen is dark, and control returns as the fade in starts.
		/// </summary>
		private IEnumerator WarpHero (WoodsPath path)
		{
			Global.SetPlayerControl (false);
			
			UI.Get<FadeView> ().FadeOut (2.0f);
			
			yield return new WaitForSeconds (2.0f);
			
			Global.Hero.transform.position = path.pathTarget.position;
			Global.Hero.transform.rotation = path.pathTarget.rotation;
			
			UI.Get<FadeView> ().FadeIn (2.0f);
			
			Global.SetPlayerControl (true);
		}
		
		public override void OnLevelLoadComplete (bool autosave = true)
		{
			base.OnLevelLoadComplete (autosave);
			
			// Replaces any inspector-assigned array with every WoodsPath found in the scene.
			paths = FindObjectsOfType<WoodsPath> ();
			
			foreach (WoodsPath wp in paths) 
			{
				wp.OnPathEnter += OnPathEntered;
			}
		}
	}
}
