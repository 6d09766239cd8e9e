/*
 * Defines the base of the JSON value tree. Every value must supply ToString, and scalars reuse it
 * for formatted output. JsonValueCollection wraps a subclass's contents in its begin and end
 * markers, indented by the shared JsonUtility.CURRENT_INDENT. JsonBool holds a single boolean.
 */
namespace FendaTo.Common {
	public abstract class JsonValue {
	
		public abstract override string ToString();
		protected JsonValue () {
		}

		public virtual string ToFormattedString() {
			return ToString();
		}
	}
	
	public abstract class JsonValueCollection : JsonValue {
		public abstract int Length { get; }
		protected abstract string BeginMarker { get; }
		protected abstract string EndMarker { get; }

		protected abstract string CollectionToFormatedString();
		protected abstract string CollectionToString();

		protected JsonValueCollection () {
		}
		
		public override string ToString() {
			return BeginMarker + CollectionToString() + EndMarker;
		}

		/// <summary>
		/// The markers are padded at the current indent, while the contents written by
		/// CollectionToFormatedString sit one level deeper.
		/// </summary>
		public override string ToFormattedString() {
			return string.Empty.PadLeft(JsonUtility.CURRENT_INDENT, JsonUtility.HorizontalTabChar)
				+ BeginMarker
				+ JsonUtility.NewLine
				+ CollectionToFormatedString()
				+ JsonUtility.NewLine
				+ string.Empty.PadLeft(JsonUtility.CURRENT_INDENT, JsonUtility.HorizontalTabChar)
				+ EndMarker;
		}
	}
	
	public class JsonBool : JsonValue {
		
		private bool _value;
		
		public JsonBool (bool value) {
			_value = value;
		}
		
		public bool Value { get { return _value; } }
		
		public override string ToString() {
			// bool.ToString gives "True" or "False"; lowering it yields the JSON literals true and
			// false.
			return _value.ToString().ToLower();
		}
	}
}
