/*
 * Adds emission to the material updater: once the substance manager has finished building,
 * renderers and GI overrides get their true or false materials and the renderers' dynamic GI
 * emissive colours are set. On true, the overrides' emission colour is also set and any
 * MaterialScroll is made scrollable.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest
{
	public class UpdateEmission : UpdateMaterial
	{
		#region Variables

		public Material trueGiMat;
		public Material falseGiMat;
		public Color trueColor;
		public Color falseColor;
		public Renderer[] giOverrides = new Renderer[0];

		#endregion

		#region Methods

		private Material cachedtrueMat = null;

		/// <summary>
		/// Lazily creates one copy of trueGiMat, which every override shares and later updates
		/// reuse.
		/// </summary>
		private Material CachedTrueMat {
			get {
				if (cachedtrueMat != null) {
					return cachedtrueMat;
				} else {
					return cachedtrueMat = Instantiate(trueGiMat);
				}
			}
		}

		protected override void OnDataUpdated (InteractiveObject io, Verb verb)
		{
			base.OnDataUpdated (io, verb);

			UpdateEmissionValues (ShouldUpdate);
		}

		protected override void UpdateMaterials (bool value)
		{
			foreach (var renderer in renderers) {
				renderer.material = (value) ? trueMat : falseMat;
			}

            foreach (var ov in giOverrides)
            {
                ov.material = (value) ? CachedTrueMat : falseGiMat;
            }
		}

		private void UpdateEmissionValues (bool value)
		{
			foreach (var renderer in renderers) {
				DynamicGI.SetEmissive (renderer, (value) ? trueColor : falseColor);
			}

			// On false, the overrides' emission colour and scroll flag are left as they are.
			foreach (var ov in giOverrides) {
				if (value) {
					ov.material.SetColor ("_EmissionColor", trueColor);
					if (ov.GetComponent<FendaTo.Common.MaterialScroll>() != null) {
						ov.GetComponent<FendaTo.Common.MaterialScroll>().scrollable = true;
					}
				}
			}
		}

		protected override IEnumerator InitializeMaterials ()
		{
			while (Global.Get<SubstanceManager> ().BuildProgress < 1) {
				yield return null;
			}
			UpdateMaterials (ShouldUpdate);
			UpdateEmissionValues (ShouldUpdate);
		}

		#endregion
	}
}
