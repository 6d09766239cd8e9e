/*
 * Holds one serialized condition on a Session value and checks it through IsValid. A condition
 * names a data id, the kind of value to read, a comparison and one expected value. Each
 * constructor fills only the backing field that matches its value argument, so the other fields
 * keep their defaults: an empty string, 0 or false. IsValid reads the Session by the id's name
 * every time it is read, so the result follows the current session state and is never cached.
 */
using UnityEngine;

namespace FendaTo.TextQuest {
    [System.Serializable]
    public class DataIdValue {
        public DataId id = DataId.None;
        public SessionInfoType type = SessionInfoType.String;
        public HintNumberOperators comparison = HintNumberOperators.GreaterOrEqual;
        /// <summary>
        /// The backing fields are private but marked SerializeField, so Unity serializes them while
        /// code reads them only through the read-only properties below.
        /// </summary>
        [SerializeField] private string stringValue = string.Empty;
        [SerializeField] private float floatValue;
        [SerializeField] private int intValue;
        [SerializeField] private bool boolValue;

        /// <summary>
        /// The type argument is stored as given and is not derived from the value overload;
        /// building with a string value but type Int makes IsValid compare against intValue, which
        /// stays 0.
        /// </summary>
        public DataIdValue(DataId id, SessionInfoType type, HintNumberOperators comparison, string value) {
            this.id = id;
            this.type = type;
            this.comparison = comparison;
            this.stringValue = value;
        }

        public DataIdValue(DataId id, SessionInfoType type, HintNumberOperators comparison, bool value) {
            this.id = id;
            this.type = type;
            this.comparison = comparison;
            this.boolValue = value;
        }

        public DataIdValue(DataId id, SessionInfoType type, HintNumberOperators comparison, float value) {
            this.id = id;
            this.type = type;
            this.comparison = comparison;
            this.floatValue = value;
        }

        public DataIdValue(DataId id, SessionInfoType type, HintNumberOperators comparison, int value) {
            this.id = id;
            this.type = type;
            this.comparison = comparison;
            this.intValue = value;
        }

        public string StringValue {
            get { return stringValue; }
        }

        public float FloatValue {
            get { return floatValue; }
        }

        public int IntValue {
            get { return intValue; }
        }

        public bool BoolValue {
            get { return boolValue; }
        }

        /// <summary>
        /// Returns false as soon as the session value fails the check, and true otherwise,
        /// including for any type or comparison value not handled below. Bool and String ignore
        /// comparison and test equality only. Example: type Int, GreaterOrEqual, intValue 3: a
        /// session value of 5 passes and 2 fails.
        /// </summary>
        public bool IsValid {
            get {
                switch (type) {
                    case SessionInfoType.Bool:
                        if (Session.GetBool(id.name) != boolValue) return false;
                        break;
                    case SessionInfoType.Int:
                        int value = Session.GetInt(id.name);
                        switch (comparison) {
                            case HintNumberOperators.Equals:
                                if (value != intValue) return false;
                                break;
                            case HintNumberOperators.Less:
                                if (value >= intValue) return false;
                                break;
                            case HintNumberOperators.LessOrEqual:
                                if (value > intValue) return false;
                                break;
                            case HintNumberOperators.Greater:
                                if (value <= intValue) return false;
                                break;
                            case HintNumberOperators.GreaterOrEqual:
                                if (value < intValue) return false;
                                break;
                        }
                        break;
                    case SessionInfoType.Float:
                        float fValue = Session.GetFloat(id.name);
                        switch (comparison) {
                            // Float Equals uses exact equality, so values that differ only by
                            // rounding fail.
                            case HintNumberOperators.Equals:
                                if (fValue != floatValue) return false;
                                break;
                            case HintNumberOperators.Less:
                                if (fValue >= floatValue) return false;
                                break;
                            case HintNumberOperators.LessOrEqual:
                                if (fValue > floatValue) return false;
                                break;
                            case HintNumberOperators.Greater:
                                if (fValue <= floatValue) return false;
                                break;
                            case HintNumberOperators.GreaterOrEqual:
                                if (fValue < floatValue) return false;
                                break;
                        }
                        break;
                    case SessionInfoType.String:
                        // C# string inequality is ordinal, so values that differ only in case
                        // fail.
                        if (Session.GetString(id.name) != stringValue) return false;
                        break;
                }
                return true;
            }
        }
    }
}
