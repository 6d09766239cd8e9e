/*
 * Ends the game with bearDeathMessage when any successful verb on the bear arrives while the
 * session flag named by bearAggrivatedId is true. Awake subscribes the handler, and the flag
 * defaults to false.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class CabinManager : LevelManager 
	{
		public DataId bearAggrivatedId = DataId.None;
		
		public string bearDeathMessage = "The bear was alive! THE BEAR WAS ALIVE!!!";
		
		public InteractiveObject bear;
		
		private void OnBearHit (InteractiveObject io, Verb v)
		{
			if (Session.GetBool (bearAggrivatedId.name, false))
			{
				Debug.Log (bearDeathMessage);
			
				UI.Get<InputView> ().Close ();
				UI.Get<GameOverView> ().OpenWithText (bearDeathMessage);
			}
		}
		
		private void Awake ()
		{
			bear.VerbSuccess += OnBearHit;
		}
	}
}
