/*
 * Describes one condition on a session value: a bool, number or string compared against a stored
 * target, which CriteriaValue checks against Session each time it is read. Each constructor fills
 * only the target field of its overload, and the other fields keep their initializers.
 */
using FendaTo.Common;
using System;

namespace FendaTo.TextQuest {
	[Serializable]
	public class HintCriteria {
		public DataId id;
		public SessionInfoType type = SessionInfoType.Bool;
		public bool boolValue;
		public HintNumberOperators valueComparison = HintNumberOperators.GreaterOrEqual;
		public int intValue;
		public float floatValue;
		public string stringValue = string.Empty;


		#region Properties

		/// <summary>
		/// Returns false at the first failing check and true otherwise, and a type with no case
		/// also yields true. Example: type Int with GreaterOrEqual and intValue 3 fails for a
		/// session value of 2, because 2 &lt; 3.
		/// </summary>
		public bool CriteriaValue {
			get {
				switch (type) {

				case SessionInfoType.Bool:
					if (Session.GetBool(id.name, false) != boolValue) return false;
					break;
				case SessionInfoType.Int:

					// The read passes 0 as the default, so with the default GreaterOrEqual and
					// intValue 0 a key holding nothing passes, since 0 >= 0.
					int sessionIntValue = Session.GetInt(id.name, 0);

					switch (valueComparison) {
					case HintNumberOperators.Equals:
						if (sessionIntValue != intValue) return false;
						break;
					case HintNumberOperators.Less:
						if (sessionIntValue >= intValue) return false;
						break;
					case HintNumberOperators.LessOrEqual:
						if (sessionIntValue > intValue) return false;
						break;
					case HintNumberOperators.Greater:
						if (sessionIntValue <= intValue) return false;
						break;
					case HintNumberOperators.GreaterOrEqual:
						if (sessionIntValue < intValue) return false;
						break;
					}

					break;
				case SessionInfoType.Float:
					float sessionFloatValue = Session.GetFloat(id.name, 0f);

					switch (valueComparison) {
					case HintNumberOperators.Equals:
						// Float equality is exact, so a target of 0.1f does not match a session
						// value of 0.1000001f.
						if (sessionFloatValue != floatValue) return false;
						break;
					case HintNumberOperators.Less:
						if (sessionFloatValue >= floatValue) return false;
						break;
					case HintNumberOperators.LessOrEqual:
						if (sessionFloatValue > floatValue) return false;
						break;
					case HintNumberOperators.Greater:
						if (sessionFloatValue <= floatValue) return false;
						break;
					case HintNumberOperators.GreaterOrEqual:
						if (sessionFloatValue < floatValue) return false;
						break;
					}

					break;
				case SessionInfoType.String:
					if (Session.GetString(id.name, string.Empty) != stringValue) return false;
					break;
				}

				return true;
			}
		}

		#endregion

		/// <summary>
		/// type is stored as given and decides which field CriteriaValue reads, so passing
		/// SessionInfoType.Int here compares against intValue 0, not against value.
		/// </summary>
		public HintCriteria(DataId id, SessionInfoType type, bool value) {
			this.id = id;
			this.type = type;
			this.boolValue = value;
		}

		public HintCriteria(DataId id, SessionInfoType type, string value) {
			this.id = id;
			this.type = type;
			this.stringValue = value;
		}

		public HintCriteria(DataId id, SessionInfoType type, HintNumberOperators comparison, int value) {
			this.id = id;
			this.type = type;
			this.valueComparison = comparison;
			this.intValue = value;
		}

		public HintCriteria(DataId id, SessionInfoType type, HintNumberOperators comparison, float value) {
			this.id = id;
			this.type = type;
			this.valueComparison = comparison;
			this.floatValue = value;
		}

	}
}
