/*
 * Relays physics contacts to the owning Actor. Every trigger and collision callback, 3D and 2D,
 * finds the Actor on the other object or its parents and calls the owner's matching Enter, Exit or
 * Stay method; contacts with no Actor are ignored. Activate and Deactivate switch this object's
 * collider on and off, so a deactivated module gets no contacts. The handlers are virtual, and
 * SelectiveCollisionModule overrides them.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class CollisionModule : ActorModule {
		//--------------------------------
			//members
			private Collider cachedCollider;
		//--------------------------------
			//accessors
			public Collider Collider{
				// Only the 3D Collider is cached here; a 2D collider is reached directly in
				// Activate and Deactivate.
				get{
					if(cachedCollider){
						return cachedCollider;
					}
					else {
						cachedCollider = GetComponent<Collider>();
						return cachedCollider;
					}
				}
			}
		//--------------------------------
			//events
			protected virtual void OnTriggerEnter(Collider col){
				// GetComponentInParent checks the other collider's object first and then its
				// parents, so a hit on a child collider still resolves to its Actor.
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					// Owner is set only by Activate, which must run before contacts arrive.
					Owner.CollisionEnter(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnTriggerExit(Collider col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionExit(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnTriggerStay(Collider col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionStay(target);
				}

			}
		//--------------------------------
			protected virtual void OnTriggerEnter2D(Collider2D col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionEnter(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnTriggerExit2D(Collider2D col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionExit(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnTriggerStay2D(Collider2D col){
				Actor target = col.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionStay(target);
				}

			}
		//--------------------------------
			protected virtual void OnCollisionEnter(Collision col){
				// For collisions, the search starts from the other collider's GameObject.
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionEnter(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnCollisionExit(Collision col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionExit(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnCollisionStay(Collision col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionStay(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnCollisionEnter2D(Collision2D col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionEnter(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnCollisionExit2D(Collision2D col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionExit(target);
				}
				
			}
		//--------------------------------
			protected virtual void OnCollisionStay2D(Collision2D col){
				Actor target = col.gameObject.GetComponentInParent<Actor>();
				if(target){
					Owner.CollisionStay(target);
				}
				
			}
		//--------------------------------
			//overrides
			public override void Activate(bool reset = false, Actor forcedOwner = null){
				base.Activate(reset, forcedOwner);
				// A Collider2D takes priority. The 3D branch expects a Collider, so the object
				// needs one of the two.
				if(GetComponent<Collider2D>()){
					GetComponent<Collider2D>().enabled = true;
				}
				else {
					GetComponent<Collider>().enabled = true;
				}
			}
		//--------------------------------
			public override void Deactivate(){
				base.Deactivate();
				// Mirrors Activate, so the same collider that was enabled is turned off.
				if(GetComponent<Collider2D>()){
					GetComponent<Collider2D>().enabled = false;
				}
				else {
					GetComponent<Collider>().enabled = false;
				}
			}
		//--------------------------------
		
		}

	}

}
