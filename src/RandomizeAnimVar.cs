/*
 * Animator state behaviour that writes a random value to one parameter, chosen by varType, when
 * its state is entered. While the state runs, it can also shift a Float parameter by the frame
 * time.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class RandomizeAnimVar : StateMachineBehaviour {
		//--------------------------------
			//members
			public bool updateVarValue = false;
			public bool incrementValue = false;
			public float minValue = 0f;
			public string varId = string.Empty;
			public float maxValue = 1f;
			public AnimatorControllerParameterType varType = AnimatorControllerParameterType.Float;
			[Range (0f,1f)]
			public float boolWeight = 0.5f;
		//--------------------------------
			//overrides
			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
				// Trigger parameters match no case and are left unchanged.
				switch(varType){
					// A Bool parameter is set to true with the chance boolWeight.
					case(AnimatorControllerParameterType.Bool):
						animator.SetBool(varId, Random.value < boolWeight);
						break;
					case(AnimatorControllerParameterType.Float):
						// Random.Range for floats includes both ends, so a range from 0 to 1 may
						// give exactly 1.
						animator.SetFloat(varId, Random.Range(minValue, maxValue));
						break;
					case(AnimatorControllerParameterType.Int):
						animator.SetInteger(varId, Random.Range(minValue, maxValue).ToInt());
						break;
				}
			}
		//--------------------------------
			public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
				if (updateVarValue){
					switch(varType){
					case(AnimatorControllerParameterType.Float):
						if(incrementValue){
							// The value moves at one unit per second of game time with no clamp to
							// minValue or maxValue; for example, 0.5 becomes about 1.0 after one
							// second. Bool and Int parameters are not updated.
							animator.SetFloat(varId, animator.GetFloat(varId) + Time.deltaTime);
						}
						else {
							animator.SetFloat(varId, animator.GetFloat(varId) - Time.deltaTime);
						}
						break;
					}
				}
			}
		}

	}

}
