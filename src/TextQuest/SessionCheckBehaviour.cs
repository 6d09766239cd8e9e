using UnityEngine;
using System;
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Base for scene objects that react to saved session values, combined with all or any logic.
	/// </summary>
	public abstract class SessionCheckBehaviour : MonoBehaviour
	{
		#region Variables

		[Tooltip("If true, update materials if any of the criteria is true. Otherwise, update only if all are true.")]
		public bool updateIfAny;
		public SessionCheck[] checks = new SessionCheck[0];
		protected List<InteractiveObject> targets = new List<InteractiveObject>();

		#endregion

		#region Methods

		protected abstract void OnDataUpdated (InteractiveObject io, Verb verb);

		/// <summary>
		/// With no checks, this returns true in both modes. In all mode, one false makes it false.
		/// In any mode, the first true returns true.
		/// </summary>
		protected bool ShouldUpdate {
			get {
				var shouldUpdate = true; // Assume we should update.
				
				foreach (var check in checks) {
					// If the check value is false and we are updating on 'all', set should update to false.
					if (!check.Value && !updateIfAny) {
						shouldUpdate = false;
						// If the check value is true and we are updating on 'any', set should update to true.
						// Break the loop.
					} else if (check.Value && updateIfAny) {
						shouldUpdate = true;
						break;
					} else if (updateIfAny) {
						// The check value is false and we are updating on 'any'; keep looking for a true one.
						shouldUpdate = false;
					}
				}
				
				return shouldUpdate;
			}
		}

		#endregion

		/// <summary>
		/// Evaluates to true or false based on values indicated and the type indicated.
		/// </summary>
		/// <remarks>
		/// This can be expanded to work with multiple value types. Set a string as one of these value and use the StartsWith()
		/// to compare start strings.
		/// </remarks>
		[Serializable]
		public class SessionCheck
		{
			[Tooltip("The Session data id to listen for.")]
			public DataId dataId;
			[Tooltip("The minimum number value that must be set for the listener to activate. Not required for bool checks.")]
			public float numberMinValue;
			[Tooltip("Scene target to listen for verb events and check session values.")]
			public InteractiveObject target;
			[Tooltip("Type of value the listener will look for.")]
			public ModuleVarListenType type = ModuleVarListenType.Bool;

			/// <summary>
			/// Int and float checks pass at or above the minimum; e.g. a minimum of 2 passes for a
			/// stored 2 or 3. Missing keys read as 0 or false.
			/// </summary>
			public bool Value
			{
                get
                {
                    var value = false;
                    switch (type)
                    {
                        case ModuleVarListenType.Bool:
                            value = Session.GetBool(dataId.name, false);
                            break;
                        case ModuleVarListenType.Bool_Inverted:
                            value = !Session.GetBool(dataId.name, false);
                            break;
                        case ModuleVarListenType.Int:
                            // The minimum is converted with the ToInt extension before comparing
                            // with the stored int.
                            value = Session.GetInt(dataId.name, 0) >= numberMinValue.ToInt();
                            break;
                        case ModuleVarListenType.Float:
                            value = Session.GetFloat(dataId.name, 0) >= numberMinValue;
                            break;
                    }
					
					return value;
				} 
			}
		}
	}
}
