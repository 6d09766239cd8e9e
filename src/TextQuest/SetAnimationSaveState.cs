/*
 * Animator state behaviour that writes its configured bool to the session under dataId each time
 * its state is entered, and writes nothing when dataId is None.
 */
using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	public class SetAnimationSaveState : StateMachineBehaviour
	{
		#region Variables

		public DataId dataId;
		public bool value;

		#endregion

		#region Methods

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (dataId != DataId.None) {
				Session.SetBool (dataId.name, value);
			}
		}

		#endregion
	}
}
