/*
 * After the base Start runs, opens the non-standard game-over view with message, fadeDuration and
 * duration. AutosaveLevel is overridden with an empty body.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class CastleExitManager : LevelManager 
	{
		public string message = string.Empty;
		public float fadeDuration = 2.0f;
		public float duration = 5.0f;
		
		protected override void AutosaveLevel () { }
		
		protected override void Start () 
		{
			base.Start ();
			
			UI.Get<NonStandardGameOverView> ().Open (message, fadeDuration, duration);
		}
	}
}
