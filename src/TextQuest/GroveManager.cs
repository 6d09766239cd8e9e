/*
 * Plays the pond audio after the base LevelManager load-completion handling has run.
 */
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class GroveManager : LevelManager
	{
		public SECTR_AudioSource pondSource;
		
		public override void OnLevelLoadComplete (bool autosave = true)
		{
			base.OnLevelLoadComplete (autosave);
			
			pondSource.Play ();
		}
	}
}
