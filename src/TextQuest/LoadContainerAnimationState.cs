/*
 * Animator state behaviour that, on entering its state, reads a saved bool from the session and
 * sets the owning container's open flag to match, with a missing key meaning closed.
 */
using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	public class LoadContainerAnimationState : LoadAnimationSaveState
	{
		#region Methods

		/// <summary>
		/// Reads the owner from the AnimationModule on the animator's object and casts it; an owner
		/// that is not a Container gives null.
		/// </summary>
		private Container ContainerOwner (Animator anim)
		{
			var animTools = anim.gameObject.GetComponent<FendaTo.Common.AnimationModule>();
			return animTools.Owner as Container;
		}

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter (animator, stateInfo, layerIndex);

			if (Session.GetBool (dataId.name, false)) {
				// The container is open.
				ContainerOwner (animator).IsOpen = true;
			} else {
				// The container is closed.
				ContainerOwner (animator).IsOpen = false;
			}
		}

		#endregion
	}
}
