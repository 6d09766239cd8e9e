/*
 * Holds a JSON object as a dictionary keyed by JsonString instances and writes it between brace
 * markers. Text-based calls check presence through the freshly built Names list and find the
 * stored key object through GetJsonStringId before touching the dictionary. Public getters that
 * take a default insert that default when the name is missing, so reading can change the object;
 * getters without one return null instead. GetArray also turns non-array values into a temporary
 * array. Serialization follows JsonArray, using the same shared indent counter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FendaTo.Common {
	public class JsonObject : JsonValueCollection {
		/// <summary>
		/// Keys are JsonString instances. Lookups by text go through GetJsonStringId so the
		/// existing key object is used, because JsonString does not override equality.
		/// </summary>
		private Dictionary<JsonString, JsonValue> _nameValuePairs = new Dictionary<JsonString, JsonValue>();

		/// <summary>
		/// Stores the passed dictionary itself, so the caller and this object share later changes.
		/// </summary>
		public JsonObject (Dictionary<JsonString, JsonValue> nameValuePairs) {
			_nameValuePairs = nameValuePairs;
		}
		
		public JsonObject () {
			_nameValuePairs = new Dictionary<JsonString, JsonValue>();
		}

		public Dictionary<JsonString, JsonValue> NameValuePairs { get { return _nameValuePairs; } }
		
		/// <summary>
		/// Builds a new list on every call; every Is*, Get*, Add and Remove by name goes through
		/// it, so each lookup scans all keys.
		/// </summary>
		public List<string> Names { get {
				List<string> names = new List<string>();
				foreach (JsonString jsonString in NameValuePairs.Keys) {
					names.Add(jsonString.Value);
				}
				return names;
			} }
		
		public List<JsonValue> Values { get {
				List<JsonValue> values = new List<JsonValue>();
				foreach (JsonString jsonString in NameValuePairs.Keys) {
					values.Add(NameValuePairs[jsonString]);
				}
				return values;
			} }

		public override int Length { get { return _nameValuePairs.Count; } }
		
		protected override string BeginMarker { get { return "{"; } }
		protected override string EndMarker { get { return "}"; } }

		/// <summary>
		/// Checking Names first matters: for a missing name GetJsonStringId returns a new key that
		/// is not in the dictionary, and indexing with it would throw KeyNotFoundException. A
		/// missing name gives false.
		/// </summary>
		public bool IsString(string id) {
			if (Names.Contains(id) && _nameValuePairs[GetJsonStringId(id)] is JsonString) {
				return true;
			}
			return false;
		}

		public bool IsNumber(string id) {
			if (Names.Contains(id) && _nameValuePairs[GetJsonStringId(id)] is JsonNumber) {
				return true;
			}
			return false;
		}

		public bool IsBool(string id) {
			if (Names.Contains(id) && _nameValuePairs[GetJsonStringId(id)] is JsonBool) {
				return true;
			}
			return false;
		}

		public bool IsArray(string id) {
			if (Names.Contains(id) && _nameValuePairs[GetJsonStringId(id)] is JsonArray) {
				return true;
			}
			return false;
		}

		public bool IsObject(string id) {
			if (Names.Contains(id) && _nameValuePairs[GetJsonStringId(id)] is JsonObject) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the values only, in the dictionary's key enumeration order, which Dictionary
		/// does not promise to match insertion order.
		/// </summary>
		public List<JsonValue> GetContentsAsList() {
			List<JsonValue> keysAndValues = new List<JsonValue>();
			foreach (JsonString jsonString in _nameValuePairs.Keys) {
				keysAndValues.Add(_nameValuePairs[jsonString]);
			}
			return keysAndValues;
		}
		
		/// <summary>
		/// Rebuilds the value list on each call, so index access costs a full pass over the
		/// entries.
		/// </summary>
		public JsonValue GetAtIndex(int index) {
			return GetContentsAsList()[index];
		}
		
		public JsonString GetStringAtIndex(int index) {
			return GetContentsAsList()[index] as JsonString;
		}
		
		public JsonNumber GetNumberAtIndex(int index) {
			return GetContentsAsList()[index] as JsonNumber;
		}
		
		public JsonBool GetBoolAtIndex(int index) {
			return GetContentsAsList()[index] as JsonBool;
		}
		
		public JsonObject GetObjectAtIndex(int index) {
			return GetContentsAsList()[index] as JsonObject;
		}
		
		public JsonArray GetArrayAtIndex(int index) {
			return GetContentsAsList()[index] as JsonArray;
		}

		/// <summary>
		/// A missing name stores a JsonString holding string.Empty under that name before returning
		/// its text, so the object gains a key.
		/// </summary>
		public string GetStringValue(string id) {
			return GetStringValue(id, string.Empty);
		}

		public string GetStringValue(string id, string defaultValue) {
			return GetString(id, defaultValue).Value;
		}

		/// <summary>
		/// A missing name stores a JsonNumber of 0 through the int overload.
		/// </summary>
		public int GetIntValue(string id) {
			return GetIntValue(id, 0);
		}
		
		public int GetIntValue(string id, int defaultValue) {
			return GetNumber(id, defaultValue).IntValue;
		}

		public float GetFloatValue(string id) {
			// The literal 0 is converted to float here, so a missing name stores a JsonNumber
			// built from a float.
			return GetFloatValue(id, 0);
		}

		public float GetFloatValue(string id, float defaultValue) {
			return GetNumber(id, defaultValue).FloatValue;
		}

		public bool GetBoolValue(string id) {
			return GetBoolValue(id, false);
		}
		
		public bool GetBoolValue(string id, bool defaultValue) {
			return GetBool(id, defaultValue).Value;
		}

		/// <summary>
		/// Has no default, so a missing name returns null and the object stays unchanged.
		/// </summary>
		public JsonString GetString(string id) {
			return GetString(GetJsonStringId(id));
		}

		public JsonString GetString(string id, string defaultValue) {
			return GetString(GetJsonStringId(id), true, defaultValue);
		}

		public JsonNumber GetNumber(string id) {
			return GetNumber(GetJsonStringId(id));
		}
		
		public JsonNumber GetNumber(string id, int defaultValue) {
			return GetNumber(GetJsonStringId(id), true, defaultValue);
		}
		
		public JsonNumber GetNumber(string id, float defaultValue) {
			return GetNumber(GetJsonStringId(id), true, defaultValue);
		}
		
		public JsonBool GetBool(string id) {
			return GetBool(GetJsonStringId(id));
		}
		
		public JsonBool GetBool(string id, bool defaultValue) {
			return GetBool(GetJsonStringId(id), true, defaultValue);
		}
		
		public JsonObject GetObject(string id) {
			return GetObject(GetJsonStringId(id));
		}
		
		public JsonObject GetObject(string id, JsonObject defaultValue) {
			return GetObject(GetJsonStringId(id), true, defaultValue);
		}
		
		public JsonArray GetArray(string id) {
			return GetArray(GetJsonStringId(id));
		}

		public JsonArray GetArray(string id, JsonArray defaultValue) {
			return GetArray(GetJsonStringId(id), true, defaultValue);
		}

		/// <summary>
		/// Replaces the value when the name exists and adds it otherwise.
		/// </summary>
		public void SetValue(string id, JsonValue value) {
			SetValue(GetJsonStringId(id), value);
		}

		/// <summary>
		/// Calls through the private Add, which skips names already present, so the first value
		/// stays. Example: Add("a", 1) then Add("a", 2) leaves a as 1; use SetValue to replace it.
		/// </summary>
		public void Add(string id, string value) {
			Add(id, new JsonString(value));
		}
		
		public void Add(string id, int value) {
			Add(id, new JsonNumber(value));
		}

		public void Add(string id, float value) {
			Add(id, new JsonNumber(value));
		}

		public void Add(string id, bool value) {
			Add(id, new JsonBool(value));
		}

		public void Add(string id, JsonValue value) {
			Add(new JsonString(id), value);
		}

		/// <summary>
		/// Logs a warning rather than throwing when the name is missing.
		/// </summary>
		public void Remove(string id) {
			if (Names.Contains(id)) {
				Remove(new JsonString(id));
			} else {
				Debug.LogWarning(string.Format("No value with the id [{0}] found.", id));
			}
		}

		private JsonString GetString(JsonString id) {
			return GetString(id, false);
		}

		private JsonString GetString(JsonString id, bool addIfNull) {
			return GetString(id, addIfNull, string.Empty);
		}
		
		/// <summary>
		/// When the name is missing and addIfNull is set, the new entry is stored under id. From
		/// the public overloads this is the fresh JsonString that GetJsonStringId made. A present
		/// value of another type comes back as null from the as cast.
		/// </summary>
		private JsonString GetString(JsonString id, bool addIfNull, string defaultValue) {
			if (Names.Contains(id.Value)) {
				return _nameValuePairs[id] as JsonString;
			} else if (addIfNull) {
				_nameValuePairs.Add(id, new JsonString(defaultValue));
				return _nameValuePairs[id] as JsonString;
			}
			return null;
		}
		
		private JsonNumber GetNumber(JsonString id) {
			return GetNumber(id, false);
		}
		
		private JsonNumber GetNumber(JsonString id, bool addIfNull) {
			return GetNumber(id, addIfNull, 0);
		}
		
		private JsonNumber GetNumber(JsonString id, bool addIfNull, int defaultValue) {
			if (Names.Contains(id.Value)) {
				return _nameValuePairs[id] as JsonNumber;
			} 
			else if (addIfNull) 
			{
				_nameValuePairs.Add(id, new JsonNumber(defaultValue));
				return _nameValuePairs[id] as JsonNumber;
			}
			return null;
		}

		private JsonNumber GetNumber(JsonString id, bool addIfNull, float defaultValue) {
			if (Names.Contains(id.Value)) {
				return _nameValuePairs[id] as JsonNumber;
			} else if (addIfNull) {
				_nameValuePairs.Add(id, new JsonNumber(defaultValue));
				return _nameValuePairs[id] as JsonNumber;
			}
			return null;
		}
		
		private JsonBool GetBool(JsonString id) {
			return GetBool(id, false);
		}
		
		private JsonBool GetBool(JsonString id, bool addIfNull) {
			return GetBool(id, addIfNull, false);
		}
		
		private JsonBool GetBool(JsonString id, bool addIfNull, bool defaultValue) {
			if (Names.Contains(id.Value)) {
				return _nameValuePairs[id] as JsonBool;
			} else if (addIfNull) {
				_nameValuePairs.Add(id, new JsonBool(defaultValue));
				return _nameValuePairs[id] as JsonBool;
			}
			return null;
		}

		private JsonObject GetObject(JsonString id) {
			return GetObject(id, false);
		}
		
		private JsonObject GetObject(JsonString id, bool addIfNull) {
			// A new empty JsonObject is built as the default on every call, even when the name
			// exists.
			return GetObject(id, addIfNull, new JsonObject());
		}
		
		private JsonObject GetObject(JsonString id, bool addIfNull, JsonObject defaultValue) {
			if (Names.Contains(id.Value)) {
				return _nameValuePairs[id] as JsonObject;
			} else if (addIfNull) {
				_nameValuePairs.Add(id, defaultValue);
				return _nameValuePairs[id] as JsonObject;
			}
			return null;
		}
		
		private JsonArray GetArray(JsonString id) {
			return GetArray(id, false);
		}
		
		private JsonArray GetArray(JsonString id, bool addIfNull) {
			return GetArray(id, addIfNull, new JsonArray());
		}
		
		/// <summary>
		/// Example: with {"a":5}, GetArray("a") gives a new array [5]; with "a" set to "" or {}, it
		/// gives []; with {"b":1} under "a", it gives [{"b":1}]. The wrapper array is not stored,
		/// so adding to it leaves this object unchanged.
		/// </summary>
		private JsonArray GetArray(JsonString id, bool addIfNull, JsonArray defaultValue) {
			if (Names.Contains(id.Value)) {
				if (!IsArray(id.Value)) {
					JsonArray arr = new JsonArray();

					// Empty objects and empty strings give an empty array; any other value is
					// wrapped.
					if ((IsObject(id.Value) && GetObject(id).Length > 0) || !IsObject(id.Value) && !(IsString(id.Value) && GetStringValue(id.Value).IsNullOrEmpty())) {
						arr.Add(_nameValuePairs[id]);
					}

					return arr;
				}

				// A stored array is returned as the same instance, so edits to it change this
				// object.
				return _nameValuePairs[id] as JsonArray;

			} else if (addIfNull) {
				_nameValuePairs.Add(id, defaultValue);
				return _nameValuePairs[id] as JsonArray;
			}
			return null;
		}

		/// <summary>
		/// Replaces through the stored key object from GetJsonStringId, so the entry count stays
		/// the same.
		/// </summary>
		private void SetValue(JsonString id, JsonValue value) {
			if (!Names.Contains(id.Value)) {
				Add(id, value);
			} else {
				_nameValuePairs[GetJsonStringId(id.Value)] = value;
			}
		}
		
		/// <summary>
		/// Silently does nothing when the name is already present.
		/// </summary>
		private void Add(JsonString id, JsonValue value) {
			if (!Names.Contains(id.Value)) {
				_nameValuePairs.Add(id, value);
			}
		}
		
		private void Remove(JsonString id) {
			if (Names.Contains(id.Value)) {
				// Looks up the stored key object, because the new JsonString that the public
				// Remove builds would not match it.
				_nameValuePairs.Remove(GetJsonStringId(id.Value));
			}
		}

		/// <summary>
		/// Writes one "key:value" line per entry, with the same CURRENT_INDENT raise-and-lower
		/// pattern as JsonArray, joined by a comma plus NewLine.
		/// </summary>
		protected override string CollectionToFormatedString() {
			JsonUtility.CURRENT_INDENT++;
			
			List<string> objBuilder = new List<string>();
			List<string> lines = new List<string>();
			
			foreach (KeyValuePair<JsonString, JsonValue> pair in _nameValuePairs) {
				lines.Add(string.Empty.PadLeft(JsonUtility.CURRENT_INDENT, JsonUtility.HorizontalTabChar) + pair.Key.ToFormattedString() + ":" + pair.Value.ToFormattedString());
			}
			
			objBuilder.Add(string.Join("," + JsonUtility.NewLine, lines.ToArray()));
			
			JsonUtility.CURRENT_INDENT--;
			
			return string.Join(string.Empty, objBuilder.ToArray());
		}
		
		/// <summary>
		/// Compact form: entries become key:value joined by bare commas, and ToString adds the
		/// braces.
		/// </summary>
		protected override string CollectionToString() {
			
			List<string> objBuilder = new List<string>();
			List<string> lines = new List<string>();
			
			foreach (KeyValuePair<JsonString, JsonValue> pair in _nameValuePairs) {
				lines.Add(pair.Key.ToString() + ":" + pair.Value.ToString());
			}
			
			objBuilder.Add(string.Join(",", lines.ToArray()));
			
			return string.Join(string.Empty, objBuilder.ToArray());
		}

		/// <summary>
		/// Linear scan over the keys by text. On a miss it returns a new JsonString that is not in
		/// the dictionary, which the adding paths then use as the new key.
		/// </summary>
		private JsonString GetJsonStringId(string id) {
			foreach (JsonString jsonString in _nameValuePairs.Keys) {
				if (jsonString.Value == id) {
					return jsonString;
				}
			}
			return new JsonString(id);
		}
	}
}
