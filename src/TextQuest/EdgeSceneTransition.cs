using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Turns on a guard object while moving to the next level.
	/// </summary>
	public class EdgeSceneTransition : SceneTransition
	{
		#region Variables

		public GameObject edgeGuard;

		#endregion

		#region Methods

		protected override void StartTransition ()
		{
			base.StartTransition ();
			// Enable the edge guard during transitioning.
			if (edgeGuard) {
				edgeGuard.SetActive (true);
			}
		}

		/// <summary>
		/// The guard is hidden on arrival and shown again only when a transition starts.
		/// </summary>
		private void Start ()
		{
			// Disable the edge guard so it doesn't stop player control when entering.
			if (edgeGuard) {
				edgeGuard.SetActive (false);
			}
		}

		#endregion
	}
}
