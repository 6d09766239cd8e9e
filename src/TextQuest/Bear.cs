/*
 * Gives the bear a growing series of replies to Hit. Start hooks HitBear to the bear's VerbSuccess
 * event and sets the Hit verb's custom output to the first reply. Each Hit moves to the next
 * reply, and a Hit made once the counter is at the last index ends the game.
 */
using UnityEngine;
using System.Collections;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class Bear : MonoBehaviour 
	{
		public InteractiveObject bear;
		
		public string [] hitResponses;
		
		private int hitCount;
		
		private Verb hitVerb;
		
		public void HitBear (InteractiveObject io, Verb verb)
		{
			if (verb.verb == VerbType.Hit)
			{
				Debug.Log ("HIT");
				
				// With four replies, the first three hits set replies 1 to 3; the fourth Hit finds
				// hitCount at 3 and starts KillPlayer.
				if (hitCount >= hitResponses.Length - 1)
				{
					StartCoroutine (KillPlayer ());
					
					return;
				}
				
				hitCount++;
				
				bear.verbs.Find (v => v.verb == VerbType.Hit).customOutput = hitResponses [hitCount];
			}
		}
		
		private IEnumerator KillPlayer ()
		{
			// Waits one frame, so the UI switch runs after the current verb handling has returned.
			yield return null;
			
			UI.Get<InputView> ().Close ();
			UI.Get<GameOverView> ().OpenWithText (hitResponses [hitResponses.Length - 1]);
			
			bear.VerbSuccess -= HitBear;
		}
		
		private void Start ()
		{
			hitVerb = bear.verbs.Find (v => v.verb == VerbType.Hit);
			
			if (hitVerb != null)
			{
				bear.VerbSuccess += HitBear;
				hitVerb.customOutput = hitResponses [hitCount];
			}
		}
	}
}
