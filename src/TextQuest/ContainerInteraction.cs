using System;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Swaps container verb outputs to their empty text once something is removed, and keeps that
	/// change across saves.
	/// </summary>
	public class ContainerInteraction : MonoBehaviour
	{
		#region Variables

		public Container targetObject;
		public GameDifficulty difficulty = GameDifficulty.None;
		public string dataId = string.Empty;
		public ContainerInfo[] containerInfos = new ContainerInfo[0];

		#endregion

		/// <summary>
		/// Unsubscribes after the first removal, so the flag is written once and outputs are set
		/// once.
		/// </summary>
		private void OnTargetInteracted(Item item)
		{
			// Loop through every container info.
			foreach (var info in containerInfos)
			{
				// FirstOrDefault yields null when no verb matches, and the assignment then throws.
				var verb = targetObject.verbs.FirstOrDefault (v => v.verb == info.verbType);
				verb.customOutput = info.emptyValue;
			}
						
			targetObject.OnContentRemoved -= OnTargetInteracted;
			
			Session.SetBool(dataId, true);
		}

		/// <summary>
		/// Awake subscribes before any Start, so a removal made early in the frame is not missed.
		/// </summary>
		private void Awake()
		{
			// Only execute this code if the difficulty is none or the same as the current session.
			if (difficulty == GameDifficulty.None || difficulty == Session.Difficulty)
			{
				// If the data id has not been initialized.
				if (!Session.GetBool(dataId, false))
				{
					// Because this data has not been set by the session.
					// We need to grab its value and ensure it is correctly initialized.
					
					// Whenever the container has something removed, invoke the handler.
					targetObject.OnContentRemoved += OnTargetInteracted;
                }
                else
                {
					// This data has been set by the session. Now we check if the container has been emptied.
					
					// Check if the container is empty.
					// If yes, set its custom output to the empty variable.
					// If not, then nothing else should happen.
					
					if (targetObject.Contents.Count == 0)
					{
						// Loop through every container info.
						foreach (var info in containerInfos)
						{
							var verb = targetObject.verbs.FirstOrDefault (v => v.verb == info.verbType);
							verb.customOutput = info.emptyValue;
						}
					}
                }
			}
		}

		/// <summary>
		/// Stores container information
		/// </summary>
		/// <remarks>
		/// Stores the verb that requires changing and the value we want to change.
		/// </remarks>
		[Serializable]
		public class ContainerInfo
		{
			public VerbType verbType;
			public string emptyValue = string.Empty;
		}
	}
}
