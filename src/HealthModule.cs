/*
 * Tracks hit points. Activate refills currentHealth to health, Damage lowers it and calls the
 * owner's Die at zero or below, and Heal raises it with no cap.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class HealthModule : ActorModule {
		//--------------------------------
			//members
			public float health = 3;
			protected float currentHealth;
		//--------------------------------
			//accessors
			public float CurrentHealth{
				get{
					return currentHealth;
				}
			}
		//--------------------------------
			public virtual void Damage(float amount){
				currentHealth -= amount;
				// With health 3, three Damage(1) calls give 2, 1 and 0, and the third calls Die;
				// each later Damage call at or below zero calls Die again.
				if(currentHealth <= 0){
					Owner.Die();
				}
			}
		//--------------------------------	
			public virtual void Heal(float amount){
				currentHealth += amount;
			}
		//--------------------------------
			//overrides
			public override void Activate(bool reset = false, Actor forcedOwner = null){
				base.Activate(reset, forcedOwner);
				currentHealth = health;
			}
		
		}

	}

}
