using UnityEngine;
using System;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Applies per-difficulty session values on start and on each watched verb.
	/// </summary>
	public class UpdateDifficultyData : SessionCheckBehaviour
	{
		#region Variables

		public DifficultyData[] data = new DifficultyData[0];

		#endregion

		#region Methods

		protected override void OnDataUpdated (InteractiveObject io, Verb verb)
		{
			// Enable data values. If criteria is true.
			UpdateDataValues(ShouldUpdate);
		}

		/// <summary>
		/// Entries are applied only when value, the result of the checks, is true.
		/// </summary>
		protected virtual void UpdateDataValues (bool value)
		{
			// Loop through every values set in this script.
			foreach (var setValue in data) {
				// The difficulty matches the current session.
				if (value && setValue.difficulty == Session.Difficulty) {
					// Switch through value type and act accordingly.
					switch (setValue.type) {
						case ModuleVarListenType.Bool:
							Session.SetBool(setValue.id.name, true);
							break;
						case ModuleVarListenType.Bool_Inverted:
							Session.SetBool(setValue.id.name, false);
							break;
						case ModuleVarListenType.Float:
							Session.SetFloat (setValue.id.name, setValue.numberValue);
							break;
						case ModuleVarListenType.Int:
							// The float is converted with the ToInt extension before being stored
							// as the int.
							Session.SetInt(setValue.id.name, setValue.numberValue.ToInt());
							break;
					}
				}
			}
		}

		/// <summary>
		/// Runs once at start; subclasses run their overrides here too.
		/// </summary>
		protected void Start () {
			foreach (var check in checks) {
				if (check.target != null && !targets.Contains(check.target)) {
					targets.Add (check.target);
				}
			}
			foreach (var target in targets) {
				target.VerbSuccess += OnDataUpdated;
			}
			UpdateDataValues(ShouldUpdate);
		}

		#endregion

		/// <summary>
		/// Stores data relating to a specific difficulty.
		/// </summary>
		[Serializable]
		public class DifficultyData {
			/// <summary>
			/// Number value, for types other than bool, to set the specified value to.
			/// </summary>
			/// <remarks>
			/// This value will be automatically converted to an int when type is specified so and the extension is used. This converted value is what is compared by the session.
			/// </remarks>
			public float numberValue;


			/// <summary>
			/// Defaults to None, so an unset entry uses the None id's name.
			/// </summary>
			[Tooltip("ID to set the value of.")]
			public DataId id = DataId.None;
			/// <summary>
			/// Type of value to set.
			/// </summary>
			/// <remarks>
			/// Use the inverted bool value if you want false to be set to value.
			/// </remarks>
			[Tooltip("Value to set. (Inverted bool sets value to false)")]
			public ModuleVarListenType type = ModuleVarListenType.Bool;
			/// <summary>
			/// Difficulty required to set the value.
			/// </summary>
			[Tooltip("Difficulty affected.")]
			public GameDifficulty difficulty = GameDifficulty.None;
		}
	}
}
