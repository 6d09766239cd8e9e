/*
 * Trigger volume that starts the linked enemy moving while an object tagged Player is inside it
 * and stops the enemy when that object leaves.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	[RequireComponent(typeof(Collider))]
	public class MoveEnemyTrigger : MonoBehaviour
	{
		#region Variables

		public MoveEnemy movement;
        /// <summary>
        /// Lets OnTriggerStay call StartMove(true) only while the player is inside but no entry has
        /// been recorded, not on every physics step.
        /// </summary>
        private bool containsPlayer;
		#endregion

		#region Methods

		private void OnTriggerEnter (Collider col)
		{
			if (col.tag == "Player") {
			    movement.StartMove(true);
                containsPlayer = true;
			}
		}

        private void OnTriggerStay(Collider col)
        {
            if (col.tag == "Player" && !containsPlayer) {
                // Move the enemy.
                movement.StartMove(true);
                containsPlayer = true;
            }
        }

		private void OnTriggerExit (Collider col)
		{
			if (col.tag == "Player") {
				movement.StartMove(false);
                containsPlayer = false;
			}
		}

		#endregion
	}
}
