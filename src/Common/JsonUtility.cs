namespace FendaTo.Common {
	/// <summary>
	/// Layout shared by the Json classes when they write formatted text. Not Unity's JsonUtility.
	/// </summary>
	public static class JsonUtility {
		/// <summary>
		/// Current nesting depth in tabs; collections raise it around their children.
		/// </summary>
		public static int CURRENT_INDENT = 0;

		public const char HorizontalTabChar = '\t';

		public const string NewLine = "\n";
	}
}
