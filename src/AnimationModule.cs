/*
 * Passes bool, int and float parameters by name to an Animator that is found lazily: the assigned
 * field if set, otherwise one on the module's object or its children, which is then kept in the
 * field so later calls skip the search.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class AnimationModule : ActorModule {
		//--------------------------------
			//members
			public Animator animator;
		//--------------------------------
			//accessors
			public Animator Animator{
				// Unity's bool test on the field is false for a destroyed Animator as well as
				// null, so a destroyed one is searched for again.
				get{
					if(animator){
						return animator;
					}
					else {
						// The Load*AnimationState behaviours find this module on the Animator's own
						// object, so that is searched first, then the children.
						animator = GetComponent<Animator>();
						if(!animator){
							animator = GetComponentInChildren<Animator>();
						}
						return animator;
					}
				}
			}
		//--------------------------------
			public bool GetBool(string id){
				// Each accessor goes through the Animator property, so whichever is called first
				// triggers the search.
				return Animator.GetBool(id);
			}
		//--------------------------------
			public void SetBool(string id, bool value){
				Animator.SetBool(id, value);
			}
		//--------------------------------
			public void SetInt(string id, int value){
				Animator.SetInteger(id, value);
			}
		//--------------------------------
			public void SetFloat(string id, float value){
				Animator.SetFloat(id, value);
			}
		//--------------------------------
		
		}

	}

}
