/*
 * Asks the room to show text number index the first time a Player-tagged collider enters.
 */
using UnityEngine;

namespace FendaTo.TextQuest{
	public class TutorialTrigger : MonoBehaviour {

		public TutorialRoom room;
		private bool triggered;
		public int index = 1;

		void OnTriggerEnter(Collider col){
			if (col.tag == "Player" && !triggered) {
				// Once set, later entries never show the text again.
				triggered = true;
				room.ShowText (index);
			}
		}
	}
}
