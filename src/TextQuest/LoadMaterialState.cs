/*
 * On Start, gives every listed renderer one of two materials, chosen by a saved session bool; a
 * missing key reads as false, so falseMaterial is used.
 */
using UnityEngine;

#pragma warning disable 0618 // Disables obsolete warnings. Unity updated their navmesh agent and won't change back.

namespace FendaTo.TextQuest
{
	public class LoadMaterialState : MonoBehaviour
	{
		#region Variables

		public DataId id;
		public Renderer[] meshes;
		public Material trueMaterial;
		public Material falseMaterial;

		#endregion

		#region Methods

		/// <summary>
		/// Virtual so a subclass can call it and then add its own work.
		/// </summary>
		protected virtual void Start ()
		{
			if (Session.GetBool (id.name, false)) {
				foreach (Renderer mesh in meshes) {
					mesh.material = trueMaterial;
				}
			} else {
				foreach (Renderer mesh in meshes) {
					mesh.material = falseMaterial;
				}
			}
		}

		#endregion

	}
}
