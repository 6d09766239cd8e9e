using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Restores a door's lock and open state from the session and saves changes made by verbs.
	/// </summary>
	public class SetDoorState : SetAnimationVariable
	{
		#region Variables

		public Door door;
		public bool useAnimator = true;
		public string lockedId = "Unlocked";
		public VerbType keyVerb = VerbType.Unlock;
		public ItemId key = ItemId.None;

		#endregion

		#region Methods

		private string LockedId
		{
			get {
				return dataId + "_" + lockedId;
			}
		}

		private void OnDoorUsed (InteractiveObject io, Verb verb)
		{
			switch (verb.verb) {
				// If the verb is unlock, save the current status of the door after the interaction.
				case VerbType.Unlock:
					var door = io as Door;
					// Saves true when unlocked, matching the inverse used when loading.
					Session.SetBool (LockedId, (door) ? !door.locked : true);
					break;
					// If the verb is open, save an open state.
				case VerbType.Open:
					if (useAnimator) {
						Session.SetBool (VariableId, true);
					}
					break;
					// If the verb is close, save a close state.
				case VerbType.Close:
					if (useAnimator) {
						Session.SetBool (VariableId, false);
					}
					break;
			}
		}

		protected override void Start ()
		{
			// The animator part runs only when an animator is assigned; door state is restored
			// either way.
			if (target) {
				// Call the base start.
				base.Start ();
			}

			// Load the locked state first.
			door.locked = !Session.GetBool (LockedId, false);

			// If the data is initialized.
			if (Session.GetBool (VariableId, false)) {
				// Open the door.
				door.Open ();
			} else {
				// Close the door.
				door.Close ();
			}

			// If the door has been unlocked.
			if (Session.GetBool (LockedId, false)) {
			
				// Remove item requirement.
				var keyVerb = new Verb (null);
				// Loop through each verb.
				foreach (var verb in door.verbs) {
					// If the verb is unlock (first verb).
					if (verb.verb == this.keyVerb) {
						keyVerb = verb;
						break;
					}
				}
			
				// If the key verb exists.
				if (keyVerb.requiredItems.Count > 0) {
					// Remove the key requirement.
					keyVerb.requiredItems.Remove (key);
				}
			}

			// Subscribe to the door unlock event.
			door.VerbSuccess += OnDoorUsed;
		}

		#endregion
	}
}
