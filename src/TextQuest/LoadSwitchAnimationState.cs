using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Restores a switch's active flag from the session when the animator enters this state.
	/// </summary>
	public class LoadSwitchAnimationState : LoadAnimationSaveState
	{
        #region Methods

        /// <summary>
        /// Returns null when the animation module's owner is not a switch object.
        /// </summary>
        private SwitchObject SwitchOwner(Animator anim)
        {
            var animTools = anim.gameObject.GetComponent<FendaTo.Common.AnimationModule>();
            return animTools.Owner as SwitchObject;
        }

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter (animator, stateInfo, layerIndex);

            // An unsaved switch reads as false and is deactivated, overriding whatever state the
            // scene authored.
            if (Session.GetBool(dataId.name, false))
            {
                // Get the switch component from the animation component.
                // Activate the switch.
                SwitchOwner(animator).IsActive = true;
            }
            else
            {
                // Get the switch component from the animation component.
                // Deactivate the switch.
                SwitchOwner(animator).IsActive = false;
            }
		}

		#endregion
	}
}
