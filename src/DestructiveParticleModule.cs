using UnityEngine;
using System.Collections;

namespace FendaTo {

	namespace Common {

//========================================
		public class DestructiveParticleModule : ParticleModule {
		//--------------------------------
			//members
			//time waited after the initial delay
			public float defaultDuration = 3f;
			//when no duration is given, the longest time waited for the particles to stop playing
			public float timeoutLimit = 10f;
		//--------------------------------
			//overrides
			public override void StartParticles(float delay){
				// The inherited delay is also used as the wait before the destruction timer
				// starts.
				base.StartParticles(delay);
				//now, destruction delay
				StartCoroutine(DestructionDelay(delay, defaultDuration));
			}
		//--------------------------------
			//public
			public void StartParticles(float initialDelay, float destuctionDelay){
				base.StartParticles(initialDelay);
				//now, destruction delay
				StartCoroutine(DestructionDelay(initialDelay, destuctionDelay));
			}	
		//--------------------------------
			//coroutines
			private IEnumerator DestructionDelay(float initialDelay, float duration){
				yield return new WaitForSeconds(initialDelay);
				// A duration of zero or less waits on the particles instead of a fixed time.
				if (duration > 0){
					yield return new WaitForSeconds(duration);
				}
				else {
					float t = 0f;
					// Ends when the system stops or after timeoutLimit seconds, for example at
					// most 10 seconds with the default.
					while (BaseSystem.isPlaying && t < timeoutLimit){
						t += Time.deltaTime;
						yield return null;
					}				
				}
			}
		//--------------------------------		
		}

	}

}
