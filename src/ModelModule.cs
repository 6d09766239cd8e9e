/*
 * Exposes a model GameObject. Because the private field is only ever filled here, it is always
 * this component's own GameObject once read.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class ModelModule : ActorModule {
		//--------------------------------
			//members
			private GameObject model;
		//--------------------------------
			//accessors
			public GameObject Model{
				get{
					if(model){
						return model;
					}
					else {
						model = gameObject;
						return model;
					}
				}
			}
		//--------------------------------
		
		}

	}

}
