/*
 * When a player who has control enters the box trigger, starts loading the target level at the
 * chosen spawn point and walks the hero on automatically with player control turned off. The
 * auto-move lasts about 1.9 seconds of frame time before it is cleared.
 */
using System;
using System.Collections;
using FendaTo.TextQuest;
using FendaTo.TextQuest.Configurations;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	[RequireComponent(typeof(BoxCollider))]
	[AddComponentMenu("Text Quest/Environment/Scene Transition")]
	public class SceneTransition : MonoBehaviour
	{
		#region Variables
		
		public LevelId targetLevel;
		public SpawnPointId targetSpawnPoint;
		private Player hero;
		
		#endregion

		#region Methods

		protected virtual void StartTransition ()
		{
			StartCoroutine (MovePlayer ());
			TextQuestSceneLoader.LoadScene(targetLevel, targetSpawnPoint, true, true, 2, 2);
		}
		
		private IEnumerator MovePlayer() {
			var hor = Input.GetAxis("Horizontal");
			var vert = Input.GetAxis ("Vertical");
			
			var t = 0f;
			
			// Turns the stick input from local to world space with the hero's rotation, so the
			// hero keeps walking the way they were heading.
			hero.movement.autoMoveDirection = hero.transform.rotation * new Vector3 (hor, 0, vert);
			
			Global.SetPlayerControl(false);
			
			while (t < 1.9f) {
				t += Time.deltaTime;
				yield return null;
			}
			hero.movement.autoMoveDirection = Vector3.zero;
		}
		
		private void OnTriggerEnter (Collider col)
		{
			if (col.tag == "Player") {
				hero = col.GetComponent<Player>();
				if (hero.movement.canControl) {
					StartTransition();
				}
			}
		}
		
		#endregion
	}
}
