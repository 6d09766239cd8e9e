/*
 * Animator state behaviour that sets listed Bool, Int and Float parameters to fixed values when
 * its state is entered. On exit, only Bools flagged resetOnExit are touched, and each is set to
 * the opposite of its value. The nested serializable pair types make the three lists editable in
 * the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FendaTo {
	namespace Common {

//========================================
		public class ResetAnimationVariables : StateMachineBehaviour {
		//--------------------------------
			//members
			public List<AnimBoolKeyValuePair> bools = new List<AnimBoolKeyValuePair>();
			public List<AnimIntKeyValuePair> ints = new List<AnimIntKeyValuePair>();
			public List<AnimFloatKeyValuePair> floats = new List<AnimFloatKeyValuePair>();
		//--------------------------------
			//overrides
			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
				// The lists are applied in order: bools, then ints, then floats. An id repeated
				// within one list ends with the value of its last entry.
				for(int i = 0; i < bools.Count; ++i){
					animator.SetBool(bools[i].id, bools[i].value);
				}
				for(int i = 0; i < ints.Count; ++i){
					animator.SetInteger(ints[i].id, ints[i].value);
				}
				for(int i = 0; i < floats.Count; ++i){
					animator.SetFloat(floats[i].id, floats[i].value);
				}
				
			}
		//--------------------------------	
			public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
				for(int i = 0; i < bools.Count; ++i){
					if(bools[i].resetOnExit){
						// For example, an entry with value true and resetOnExit set is true inside
						// the state and false after it, whatever it was before entry. Int and
						// Float entries keep their values after exit.
						animator.SetBool(bools[i].id, !bools[i].value);
					}
				}
				
			}
		
			//subtypes
			[System.Serializable]
			public class AnimBoolKeyValuePair {
				//--------------------------------
				//members
					public string id = string.Empty;
					public bool value = false;
					public bool resetOnExit = false;
				//--------------------------------	
			}
			//--------------------------------
				//subtypes
			[System.Serializable]
			public class AnimIntKeyValuePair {
				//--------------------------------
				//members
					public string id = string.Empty;
					public int value = 0;
				//--------------------------------	
			}
			//--------------------------------
				//subtypes
			[System.Serializable]
			public class AnimFloatKeyValuePair {
				//--------------------------------
				//members
					public string id = string.Empty;
					public float value = 0;
				//--------------------------------	
			}
		//--------------------------------
		}

	}

}
