/*
 * Restores a door's locked flag from a session bool on Start, where true means unlocked, and saves
 * that bool again after each successful Unlock verb on the door.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class SetDoorLocked : MonoBehaviour
	{
		#region Variables

		public Door door;
		public string dataId = string.Empty;
		public string idExtension = string.Empty;

		#endregion

		#region Methods

		private void OnDoorUnlocked (InteractiveObject io, Verb verb)
		{
			if (verb.verb != VerbType.Unlock) {
				return;
			}
			var door = io as Door;
			Session.SetBool (dataId + "_" + idExtension, (door) ? !door.locked : true);
		}

		private void Start ()
		{
			// Load the locked state from the session.
			door.locked = !Session.GetBool (dataId + "_" + idExtension, false);
			door.VerbSuccess += OnDoorUnlocked;
		}

		#endregion
	}
}
