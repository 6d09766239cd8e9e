/*
 * Animator state behaviour that, on entering its state, copies a session flag (optionally
 * inverted) into an animator bool, and does nothing when the data id is None.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class LoadAnimationSaveState : StateMachineBehaviour
	{
		[Tooltip("The data id to check.")]
		public DataId dataId;
		public bool invertValue;
		[Tooltip("The animation id to set to true if the dataId is true.")]
		public string animVariableId = string.Empty;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (dataId != FendaTo.TextQuest.DataId.None)
			{
				animator.SetBool(animVariableId, invertValue ? !Session.GetBool(dataId.name, false) : Session.GetBool(dataId.name, false));
			}
		}
	}
}
