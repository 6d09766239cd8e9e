using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Files and templates of player-made games, kept in FileManager.CustomPath.
    /// </summary>
    public static class CustomContentUtility
    {
        private const string ClassicGameExtension = ".ctba";

        /// <summary>
        /// Paths of the classic games saved in the custom folder, sorted by path.
        /// </summary>
        public static List<string> ClassicGameFiles
        {
            get
            {
                var files = new List<string>(FileManager.GetFiles(FileManager.CustomPath, ClassicGameExtension));
                files.Sort(System.StringComparer.Ordinal);
                return files;
            }
        }

        /// <summary>
        /// A new template on every read, with the keys CustomNewGameDialogueView uses.
        /// </summary>
        public static JsonObject DefaultClassicGameInfo
        {
            get
            {
                var info = new JsonObject();
                info.Add("game-name", "Custom Game");
                info.Add("game-creator", string.Empty);
                info.Add("game-type", CustomGameType.Classic.ToString());
                return info;
            }
        }
    }
}
