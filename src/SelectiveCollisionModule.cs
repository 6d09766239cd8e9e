/*
 * Collision forwarding limited to chosen actors. Each trigger and collision callback, 3D and 2D,
 * finds the Actor on the other object or its parents and passes it to the owner only when its id
 * is in targetIds or its type is in targetTypes. The overrides replace the base handlers rather
 * than calling them, so unlisted actors are dropped, and with both lists empty nothing is
 * forwarded.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FendaTo {
	namespace Common {

//========================================
		public class SelectiveCollisionModule : CollisionModule {
		//--------------------------------
			//members
			public List<ActorId> targetIds = new List<ActorId>();
			public List<ActorType> targetTypes = new List<ActorType>();
		//--------------------------------
			//events
			protected override void OnTriggerEnter(Collider col){
				// Finds the Actor on the collider's own object or any parent, so colliders on
				// child objects still count as that actor.
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					// Matching either list is enough: an actor whose id is listed passes even if
					// its type is not, and the reverse. For example, listing only a type accepts
					// every actor of that type.
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						// Owner is set only by Activate, so the module must be activated before
						// contacts arrive.
						Owner.CollisionEnter(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnTriggerExit(Collider col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionExit(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnTriggerStay(Collider col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionStay(target);
					}
				}

			}
		//--------------------------------
			protected override void OnTriggerEnter2D(Collider2D col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					// The 2D callbacks use the same filter, so one module serves either physics
					// system.
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionEnter(target);
					}
				}

			}
		//--------------------------------
			protected override void OnTriggerExit2D(Collider2D col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionExit(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnTriggerStay2D(Collider2D col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionStay(target);
					}
				}

			}
		//--------------------------------
			protected override void OnCollisionEnter(Collision col){
				// Collision callbacks start the search from the other collider's GameObject, taken
				// from col.gameObject.
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionEnter(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnCollisionExit(Collision col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionExit(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnCollisionStay(Collision col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionStay(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnCollisionEnter2D(Collision2D col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionEnter(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnCollisionExit2D(Collision2D col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionExit(target);
					}
				}
				
			}
		//--------------------------------
			protected override void OnCollisionStay2D(Collision2D col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					if (targetIds.Contains(target.id) || targetTypes.Contains(target.type)){
						Owner.CollisionStay(target);
					}
				}
				
			}
		//--------------------------------
		
		}

	}

}
