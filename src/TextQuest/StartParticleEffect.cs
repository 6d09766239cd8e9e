using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest {
	/// <summary>
	/// Starts a particle effect a frame after it has been instantiated.
	/// </summary>
	/// <remarks>
	/// This is useful for particle systems that are using
	/// the worldspace modifiers, since they will have the position
	/// its had when it was prefabbed, and not when it was instantiated.
	/// </remarks>
	public class StartParticleEffect : MonoBehaviour {
		#region Variables
		
		public GameObject target;
		public bool destroyAfter;
		public ParticleSystem[] particleEffects;
		public float destroyDelay = 3;
		
		#endregion
		
		#region Methods

        /// <summary>
        /// Plays every listed system; a null entry in the array throws.
        /// </summary>
        public void StartEffects()
        {
            // Loop through every particle system.
            foreach (var particle in particleEffects)
            {
                // Activate it.
                particle.Play();
            }
            if (destroyAfter)
            {
                // Also, start the destroying coroutine.
                StartCoroutine(DestroyTarget());
            }
        }
		
		/// <summary>
		/// Detaches first so destroying a parent during the delay does not take this object and its
		/// effects with it.
		/// </summary>
		private IEnumerator DestroyTarget () {
			if (transform.parent) {
				transform.parent = null;
			}
			yield return new WaitForSeconds (destroyDelay);
			// Destroy the target.
			if (target != null) {
				// Let the parser know this event has been cleared.
				if (target.GetComponent<InteractiveObject>()) {
					// Removes the target from the parser's interacted list before destroying it,
					// so the parser keeps no reference to a destroyed object.
					Parser.RemoveInteractedObjects (target.GetComponent<InteractiveObject>());
				}
				// Destroy the target.
				Destroy (target);
			}
			// Waits for each system in turn to finish before destroying this object, so effects
			// are not cut off.
			for (int i = 0; i < particleEffects.Length; i++) {
				while (particleEffects[i].isPlaying) {
					yield return null;
				}
			}
			Destroy (gameObject);
		}
		
		// Use this for initialization
		private void Start () 
		{
			// Loop through every particle system.
			foreach (var particle in particleEffects) {
				// Stop it from playing.
				particle.Stop();
			}
		}
		
		#endregion
	}
}
