/*
 * On Start, opens the demo end screen with sierraMessage on Sierra difficulty and message
 * otherwise, then destroys the hero if a reference exists. base.Start is not called, and load
 * completion always passes false to the base regardless of the argument.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class DemoEndManager : LevelManager 
	{
		public string message = string.Empty;
		public string sierraMessage = string.Empty;
		public float fadeDuration = 2.0f;
		public float duration = 5.0f;

		public override void OnLevelLoadComplete (bool autosave = false)
		{
			base.OnLevelLoadComplete (false);
		}

		protected override void Start () 
		{
			UI.Get<DemoEndScreen> ().Open (Session.Difficulty == GameDifficulty.Sierra ? sierraMessage : message, fadeDuration, duration);
			if (Global.HeroReference != null)
				Destroy (Global.HeroReference.gameObject);
		}
	}
}
