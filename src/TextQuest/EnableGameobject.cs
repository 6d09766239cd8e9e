using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Toggles objects from the checks; activate false inverts the result, so objects show when the
	/// checks fail.
	/// </summary>
	public class EnableGameobject : SessionCheckBehaviour
	{
		#region Variables

		public GameObject[] objects = new GameObject[0];
		[Tooltip("Activate objects if conditions evaluate to true.")]
		public bool activate = true;

		#endregion

		protected override void OnDataUpdated (InteractiveObject io, Verb verb)
		{
			UpdateDataValues(ShouldUpdate);
		}

		protected virtual void UpdateDataValues (bool value)
		{
			// Equivalent to value == activate.
			foreach (var obj in objects) {
				// If the value is true and we are activating on true, turn the object on.
				// If the value is false and we are activating on false, turn the object on.
				// Otherwise, turn it off.
				obj.SetActive ((value && activate) || (!value && !activate));
			}
		}
		
		/// <summary>
		/// Only sets state at start; this class never subscribes to targets itself.
		/// </summary>
		private void Start () {
			UpdateDataValues (ShouldUpdate);
		}
	}
}
