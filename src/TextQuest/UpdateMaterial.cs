/*
 * Swaps every listed renderer between trueMat and falseMat according to the combined session
 * checks. Start subscribes to each distinct check target's verb-success event, then holds the
 * first swap in a coroutine until the substance manager's build progress reaches 1; later verb
 * events swap at once.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest
{
	public class UpdateMaterial : SessionCheckBehaviour
	{
		#region Variables

		public Material trueMat;
		public Material falseMat;
		public Renderer[] renderers = new Renderer[0];

		#endregion

		#region Methods

		protected override void OnDataUpdated (InteractiveObject io, Verb verb)
		{
			UpdateMaterials (ShouldUpdate);
		}

		protected virtual void UpdateMaterials (bool value)
		{
			foreach (var renderer in renderers) {
				renderer.material = (value) ? trueMat : falseMat;
			}
		}

		protected virtual IEnumerator InitializeMaterials ()
		{
			while (Global.Get<SubstanceManager> ().BuildProgress < 1) {
				yield return null;
			}
			UpdateMaterials (ShouldUpdate);
		}

		protected virtual void Start ()
		{
			foreach (var check in checks) {
				if (check.target != null && !targets.Contains(check.target)) {
					targets.Add (check.target);
				}
			}
			foreach (var target in targets) {
				target.VerbSuccess += OnDataUpdated;
			}
			StartCoroutine (InitializeMaterials ());
		}

		#endregion
	}
}
