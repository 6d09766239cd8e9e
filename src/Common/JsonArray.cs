/*
 * Holds an ordered list of JsonValues for JSON arrays and writes them between the bracket markers
 * that JsonValueCollection asks for. Typed getters give views of the whole list or of one index by
 * casting with as. The Raw* lists unwrap those views into plain strings, ints, floats and bools.
 * Formatted output uses the shared JsonUtility.CURRENT_INDENT counter, which is raised while
 * children are written so nested collections indent one level deeper.
 */
using System.Collections.Generic;

namespace FendaTo.Common {
	public class JsonArray : JsonValueCollection {
		protected List<JsonValue> _values = new List<JsonValue>();

		/// <summary>
		/// Keeps the caller's list itself rather than a copy, so later changes on either side show
		/// in both.
		/// </summary>
		public JsonArray (List<JsonValue> values) {
			_values = values;
		}
		
		public JsonArray () {
			_values = new List<JsonValue>();
		}

		protected override string BeginMarker { get { return "["; } }
		protected override string EndMarker { get { return "]"; } }
		public List<JsonValue> Values { get { return _values; } }
		public override int Length { get { return _values.Count; } }

		/// <summary>
		/// Only the first element's type is checked. If it is a JsonString, every element is cast
		/// with as, so a later non-string becomes a null entry; an empty array or a different first
		/// type gives an empty list. Example: ["a", 1] gives ["a", null].
		/// </summary>
		public List<JsonString> StringValues { get {
				List<JsonString> values = new List<JsonString>();
				if (_values.Count > 0 && _values[0] is JsonString) {
					for (int i = 0; i < _values.Count; i++) {
						values.Add(_values[i] as JsonString);
					}
				}
				
				return values;
			} }
		
		public List<JsonNumber> NumberValues { get {
				List<JsonNumber> values = new List<JsonNumber>();
				if (_values.Count > 0 && _values[0] is JsonNumber) {
					for (int i = 0; i < _values.Count; i++) {
						values.Add(_values[i] as JsonNumber);
					}
				}
				
				return values;
			} }
		
		public List<JsonBool> BoolValues { get {
				List<JsonBool> values = new List<JsonBool>();
				if (_values.Count > 0 && _values[0] is JsonBool) {
					for (int i = 0; i < _values.Count; i++) {
						values.Add(_values[i] as JsonBool);
					}
				}
				
				return values;
			} }
		
		public List<JsonObject> ObjectValues { get {
				List<JsonObject> values = new List<JsonObject>();
				if (_values.Count > 0 && _values[0] is JsonObject) {
					for (int i = 0; i < _values.Count; i++) {
						values.Add(_values[i] as JsonObject);
					}
				}
				
				return values;
			} }

		public List<JsonArray> ArrayValues { get {
				List<JsonArray> values = new List<JsonArray>();
				if (_values.Count > 0 && _values[0] is JsonArray) {
					for (int i = 0; i < _values.Count; i++) {
						values.Add(_values[i] as JsonArray);
					}
				}
				
				return values;
			} }
		
		/// <summary>
		/// Built from StringValues, so it follows the same first-element rule.
		/// </summary>
		public List<string> RawStringValues { get {
				List<string> rawValues = new List<string>();
				foreach (var value in StringValues) {
					rawValues.Add(value.Value);
				}
				return rawValues;
			} }
		
		public List<int> RawIntValues { get {
				List<int> rawValues = new List<int>();
				foreach (var value in NumberValues) {
					rawValues.Add(value.IntValue);
				}
				return rawValues;
			} }
		
		public List<float> RawFloatValues { get {
				List<float> rawValues = new List<float>();
				foreach (var value in NumberValues) {
					rawValues.Add(value.FloatValue);
				}
				return rawValues;
			} }
		
		public List<bool> RawBoolValues { get {
				List<bool> rawValues = new List<bool>();
				foreach (var value in BoolValues) {
					rawValues.Add(value.Value);
				}
				return rawValues;
			} }

		/// <summary>
		/// Adding the same instance a second time is ignored because Contains is checked first.
		/// </summary>
		public void Add(JsonValue value) {
			if (!_values.Contains(value)) {
				_values.Add(value);
			}
		}

		public void Remove(JsonValue value) {
			if (_values.Contains(value)) {
				_values.Remove(value);
			}
		}

		/// <summary>
		/// An out-of-range index throws from the list indexer. A value of another type makes the as
		/// cast null, so reading Value then throws NullReferenceException.
		/// </summary>
		public string GetStringValueAtIndex(int index) {
			return GetStringAtIndex(index).Value;
		}

		public int GetIntValueAtIndex(int index) {
			return GetNumberAtIndex(index).IntValue;
		}

		public float GetFloatValueAtIndex(int index) {
			return GetNumberAtIndex(index).FloatValue;
		}

		public bool GetBoolValueAtIndex(int index) {
			return GetBoolAtIndex(index).Value;
		}
		
		public JsonValue GetValueAtIndex(int index) {
			return _values[index];
		}
		
		public JsonString GetStringAtIndex(int index) {
			return GetValueAtIndex(index) as JsonString;
		}
		
		public JsonNumber GetNumberAtIndex(int index) {
			return GetValueAtIndex(index) as JsonNumber;
		}
		
		public JsonBool GetBoolAtIndex(int index) {
			return GetValueAtIndex(index) as JsonBool;
		}
		
		public JsonObject GetObjectAtIndex(int index) {
			return GetValueAtIndex(index) as JsonObject;
		}
		
		public JsonArray GetArrayAtIndex(int index) {
			return GetValueAtIndex(index) as JsonArray;
		}

		/// <summary>
		/// Puts each element on its own line, prefixed with CURRENT_INDENT HorizontalTabChars and
		/// joined by a comma plus NewLine. The counter is raised first so nested collections sit
		/// one level deeper, and lowered afterwards. Example at indent 0: [1,2] becomes "[", then
		/// tab "1,", then tab "2", then "]".
		/// </summary>
		protected override string CollectionToFormatedString() {
			JsonUtility.CURRENT_INDENT++;
			List<string> objBuilder = new List<string>();
			List<string> values = new List<string>();
			
			foreach (JsonValue value in _values)
				values.Add(string.Empty.PadLeft(JsonUtility.CURRENT_INDENT, JsonUtility.HorizontalTabChar) + value.ToFormattedString());
			
			objBuilder.Add(string.Join("," + JsonUtility.NewLine, values.ToArray()));
			
			JsonUtility.CURRENT_INDENT--;
			
			return string.Join(string.Empty, objBuilder.ToArray());
		}
		
		/// <summary>
		/// Compact form joins the element strings with bare commas, so [1,2] gives "1,2" and
		/// ToString adds the brackets.
		/// </summary>
		protected override string CollectionToString() {
			
			List<string> objBuilder = new List<string>();
			List<string> values = new List<string>();
			
			foreach (JsonValue value in _values)
				values.Add(value.ToString());
			
			objBuilder.Add(string.Join(",", values.ToArray()));
			
			return string.Join(string.Empty, objBuilder.ToArray());
		}
	}
}
