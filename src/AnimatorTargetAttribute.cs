/*
 * Inspector attribute holding an animator variable name and a flag, both fixed at construction; as
 * a PropertyAttribute it reaches Unity property drawers.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

		public class AnimatorTargetAttribute : PropertyAttribute {
		//--------------------------------
			public readonly string animatorVarName = string.Empty;
			public readonly bool cache;
		//--------------------------------
			public AnimatorTargetAttribute(string animatorVariableName, bool cacheIfNull = false){
				this.animatorVarName = animatorVariableName;
				cache = cacheIfNull;
			}
		
		}

	}

}
