/*
 * Turns this object each frame to face opposite the target's forward, so it mirrors the target's
 * view direction; after Initialize, a missing target is taken from the global hero.
 */
using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	[AddComponentMenu("Text Quest/Environment/Object Rotation")]
	public class ObjectRotation : MonoBehaviour
	{
		#region Variables
		
		public Transform target;
		private bool initialized;
		public bool initiallyEnabled = true;

		#endregion
		
		#region Methods

        public void Initialize()
        {

			initialized = true;   
        }
		
		private void Update ()
		{
			// Until Initialize is called, a null target stays null; afterwards the hero lookup is
			// retried every frame until it finds one.
			if (!target && initialized) {
				target = Global.HeroReference != null ? Global.Hero.transform : null;
			}

            if (target != null)
            {
                // Make this object face the hero at all times.
                // Constantly updated every update.
                transform.rotation = Quaternion.LookRotation(-target.forward, Vector3.up);
            }
		}
		
		#endregion
	}
}
