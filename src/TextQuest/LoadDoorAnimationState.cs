using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Sets the open state of a door retrieved from an animator.
	/// </summary>
	public class LoadDoorAnimationState : LoadAnimationSaveState
	{
		#region Methods

		/// <summary>
		/// Resolves the door through the animation module's owner; returns null when the owner is
		/// not a door.
		/// </summary>
		private Door DoorOwner (Animator anim)
		{
			var animTools = anim.gameObject.GetComponent<FendaTo.Common.AnimationModule>();
			return animTools.Owner as Door;
		}

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter (animator, stateInfo, layerIndex);

			// A missing session key reads as false, so an unsaved door is closed on state enter
			// rather than left as authored.
			if (Session.GetBool (dataId.name, false)) {
				// Get the door component from the animation component.
				// Open the door.
				DoorOwner (animator).Open();
			} else {
				// Get the door component from the animation component.
				// Close the door.
				DoorOwner(animator).Close();
			}
		}

		#endregion
	}
}
