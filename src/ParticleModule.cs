/*
 * Controls a ParticleSystem for an actor: the assigned one, or else the one on this GameObject.
 * Start and stop act at once for a delay of zero or less; otherwise they run through a coroutine
 * that waits the delay first, and both include child systems. Deactivate always stops the system,
 * and Activate stops it only when initiallyEnabled is false.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo {

	namespace Common {

//========================================
		public class ParticleModule : ActorModule {
		//--------------------------------
			//members
			public ParticleSystem baseSystem;
		//--------------------------------
			//accessors
			public ParticleSystem BaseSystem{
				get{
					if (baseSystem){
						return baseSystem;
					}
					else {
						baseSystem = GetComponent<ParticleSystem>();
						return baseSystem;
					}
				}
			}
		//--------------------------------
			//overrides
			public override void Activate(bool reset = false, Actor forcedOwner = null){
				base.Activate(reset, forcedOwner);
				// Activate never starts the system, so with initiallyEnabled true the system keeps
				// whatever state it already has.
				if(!initiallyEnabled){
					StopParticles(0f);
				}
			}
		//--------------------------------
			public override void Deactivate (){
				base.Deactivate();
				StopParticles(0f);
			}
			
		//--------------------------------
			public virtual void StartParticles(float delay = 0f){
				if(delay > 0f){
					StartCoroutine(StartSystemCoroutine(delay));
				}
				else {
					BaseSystem.Play(true);
				}
			}
		//--------------------------------
			public virtual void StopParticles(float delay = 0f){
				if(delay > 0f){
					// Delayed calls are not cancelled by later ones. For example,
					// StartParticles(2) followed by StopParticles(0) stops the system now and
					// plays it again two seconds later.
					StartCoroutine(StopSystemCoroutine(delay));
				}
				else {
					BaseSystem.Stop(true);
				}
			}
		//--------------------------------
			//coroutines
			protected virtual IEnumerator StartSystemCoroutine(float delay){
				yield return new WaitForSeconds(delay);
				BaseSystem.Play(true);
			}
		//--------------------------------
			protected virtual IEnumerator StopSystemCoroutine(float delay){
				yield return new WaitForSeconds(delay);
				BaseSystem.Stop(true);
			}
		
		}

	}

}
