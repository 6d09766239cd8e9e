/*
 * On Start, if the session flag named dataId_variableId is set, parses the string value and writes
 * it to the animator parameter named variableId as a bool, int or float.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class SetAnimationVariable : MonoBehaviour
	{
		#region Variables

		public Animator target;
		public AniType stateType = AniType.Bool;
		public string dataId = "Data";
		public string variableId = "State";
		public string value = string.Empty;

		#endregion

		#region Methods

		protected string VariableId
		{
			get {
				// Example: dataId "Data" and variableId "State" give the session key "Data_State".
				return dataId + "_" + variableId;
			}
		}

		protected virtual void Start ()
		{
			// If the bool value is set.
			if (Session.GetBool (VariableId, false)) {
				// Set the animator variable to the desired value.
				switch (stateType) {
					case AniType.Bool:
						target.SetBool(variableId, bool.Parse(value));
						break;
					case AniType.Int:
						target.SetInteger (variableId, int.Parse (value));
						break;
					case AniType.Float:
						// The invariant culture makes a value such as "1.5" parse the same under
						// any system locale.
						target.SetFloat(variableId, float.Parse (value, System.Globalization.CultureInfo.InvariantCulture));
						break;
				}
				
			}
		}

		#endregion

		public enum AniType
		{
			Bool,
			Int,
			Float
		}
	}
}
