/*
 * Base component bound to an Actor; subclasses extend Activate and Deactivate, and Activate must
 * run before Owner is used.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public abstract class ActorModule : MonoBehaviour {
		//--------------------------------
			//members
			private Actor owner;
			public bool initiallyEnabled = true;
		//--------------------------------
			//accessors
			public Actor Owner{
				get{
					return owner;
				}
			}
		//--------------------------------
			public virtual void Activate (bool reset = false, Actor forcedOwner = null){
				// The first owner is kept unless reset is true, and a forced owner takes priority
				// over the parent lookup. A destroyed owner also tests false, so a new one is
				// found.
				if(!owner || reset){
					owner = (forcedOwner ? forcedOwner : GetComponentInParent<Actor>());
				}
			}
		//--------------------------------
			public virtual void Deactivate(){
			}
		
		}

	}

}
