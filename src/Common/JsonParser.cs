using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace FendaTo.Common {
	/// <summary>
	/// Reads JSON text, as written by ToFormattedString or by hand, into Json values. Numbers
	/// keep their text in a JsonNumber; null members and elements are left out.
	/// </summary>
	public class JsonParser {
		private readonly string text;
		private int index;

		private JsonParser(string text) {
			this.text = text;
		}

		/// <summary>
		/// Empty text gives an empty object, a top value that is not an object gives null, and
		/// malformed text throws a FormatException.
		/// </summary>
		public static JsonObject Parse(string json) {
			if (string.IsNullOrWhiteSpace(json)) return new JsonObject();

			JsonParser parser = new JsonParser(json);
			JsonValue value = parser.ReadValue();
			parser.SkipWhitespace();
			if (parser.index < json.Length) throw parser.Error("Unexpected text after the end");

			return value as JsonObject;
		}

		private JsonValue ReadValue() {
			SkipWhitespace();
			if (index >= text.Length) throw Error("Unexpected end");

			char c = text[index];
			switch (c) {
				case '{': return ReadObject();
				case '[': return ReadArray();
				case '"': return new JsonString(ReadString());
				case 't': ReadWord("true"); return new JsonBool(true);
				case 'f': ReadWord("false"); return new JsonBool(false);
				case 'n': ReadWord("null"); return null;
			}
			if (c == '-' || char.IsDigit(c)) return ReadNumber();

			throw Error("Unexpected '" + c + "'");
		}

		private JsonObject ReadObject() {
			JsonObject obj = new JsonObject();
			index++;
			SkipWhitespace();
			if (TryRead('}')) return obj;

			do {
				SkipWhitespace();
				if (index >= text.Length || text[index] != '"') throw Error("Expected a member name");
				string name = ReadString();
				SkipWhitespace();
				Expect(':');
				JsonValue value = ReadValue();
				// A repeated name keeps its first value, as JsonObject.Add does.
				if (value != null) obj.Add(name, value);
				SkipWhitespace();
			} while (TryRead(','));

			Expect('}');
			return obj;
		}

		private JsonArray ReadArray() {
			// Elements go straight into the list: JsonArray.Add would drop a repeated instance.
			List<JsonValue> values = new List<JsonValue>();
			index++;
			SkipWhitespace();
			if (TryRead(']')) return new JsonArray(values);

			do {
				JsonValue value = ReadValue();
				if (value != null) values.Add(value);
				SkipWhitespace();
			} while (TryRead(','));

			Expect(']');
			return new JsonArray(values);
		}

		private string ReadString() {
			StringBuilder builder = new StringBuilder();
			index++;
			while (index < text.Length) {
				char c = text[index++];
				if (c == '"') return builder.ToString();
				if (c != '\\') {
					builder.Append(c);
					continue;
				}
				if (index >= text.Length) break;

				char e = text[index++];
				switch (e) {
					case 'b': builder.Append('\b'); break;
					case 't': builder.Append('\t'); break;
					case 'n': builder.Append('\n'); break;
					case 'f': builder.Append('\f'); break;
					case 'r': builder.Append('\r'); break;
					case 'u':
						if (index + 4 > text.Length) throw Error("Short \\u escape");
						builder.Append((char)int.Parse(text.Substring(index, 4), NumberStyles.AllowHexSpecifier));
						index += 4;
						break;
					// \" \\ \/ and any other escaped character stand for themselves.
					default: builder.Append(e); break;
				}
			}
			throw Error("Unterminated string");
		}

		private JsonNumber ReadNumber() {
			int start = index;
			while (index < text.Length && "+-0123456789.eE".IndexOf(text[index]) >= 0) index++;
			return new JsonNumber(text.Substring(start, index - start));
		}

		private void ReadWord(string word) {
			if (string.CompareOrdinal(text, index, word, 0, word.Length) != 0) throw Error("Expected " + word);
			index += word.Length;
		}

		private void SkipWhitespace() {
			while (index < text.Length && char.IsWhiteSpace(text[index])) index++;
		}

		private bool TryRead(char c) {
			SkipWhitespace();
			if (index < text.Length && text[index] == c) {
				index++;
				return true;
			}
			return false;
		}

		private void Expect(char c) {
			if (!TryRead(c)) throw Error("Expected '" + c + "'");
		}

		private System.FormatException Error(string message) {
			return new System.FormatException(message + " at " + index + " in JSON text.");
		}
	}
}
