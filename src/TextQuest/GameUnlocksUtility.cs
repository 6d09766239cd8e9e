using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
	public static class GameUnlocksUtility {

		/// <summary>
		/// The unlocks directory name.
		/// </summary>
		private const string UnlocksDirectoryName = "Feelies";

		/// <summary>
		/// The unlocks file name.
		/// </summary>
		private const string UnlocksFileName = "text_quest_feelies.tqf";

        /// <summary>
        /// The key text differs from SettingsUtility.UNLOCKS_FONT; these belong to a separate file.
        /// </summary>
        public const string UNLOCKS_FONT = "font-unlocks";
        public const string FONT_COLORS = "colors";
        public const string FONT_TYPES = "types";


		/// <summary>
		/// Gets the unlocks directory path.
		/// </summary>
		/// <value>The unlocks directory path.</value>
		public static string UnlocksDirectoryPath { get{ return FileManager.PersistentDataPath + UnlocksDirectoryName; } }
		

		/// <summary>
		/// Gets the unlocks file path.
		/// </summary>
		/// <value>The unlocks file path.</value>
		public static string UnlocksFilePath {
			get {
				
				// Reading this path creates the directory, so the explicit check in
				// GameUnlocks.Save is already covered.
				if(!FileManager.DirectoryExists(UnlocksDirectoryPath))
					FileManager.CreateDirectory(UnlocksDirectoryPath);
				
				return UnlocksDirectoryPath + FileManager.SeparatorChar + UnlocksFileName;
			}
		}
	}
}
