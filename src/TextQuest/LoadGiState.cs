/*
 * After the base Start has chosen materials from the saved bool, sets each renderer's dynamic GI
 * emissive colour to trueColor or falseColor from the same session value.
 */
using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	public class LoadGiState : LoadMaterialState
	{
		#region Variables

		public Color trueColor = Color.white;
		public Color falseColor = Color.black;

		#endregion

		#region Methods

		protected override void Start ()
		{
			base.Start ();

			if (Session.GetBool (id.name, false)) {
				foreach (Renderer mesh in meshes) {
					DynamicGI.SetEmissive (mesh, trueColor);
				}
			} else {
				foreach (Renderer mesh in meshes) {
					DynamicGI.SetEmissive (mesh, falseColor);
				}
			}
		}

		#endregion
	}
}
