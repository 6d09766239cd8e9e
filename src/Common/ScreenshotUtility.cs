namespace FendaTo.Common
{
    /// <summary>
    /// Where screenshots are written.
    /// </summary>
    public static class ScreenshotUtility
    {
        private const string DIR_SCREENSHOTS = "Screenshots";

        /// <summary>
        /// The folder for screenshots, ending in a separator and created if missing: savePath
        /// when given, otherwise a Screenshots folder in the persistent data path.
        /// </summary>
        public static string GetSavePath(string savePath)
        {
            string path = string.IsNullOrEmpty(savePath) ? FileManager.PersistentDataPath + DIR_SCREENSHOTS : savePath;
            if (!FileManager.DirectoryExists(path)) FileManager.CreateDirectory(path);

            char last = path[path.Length - 1];
            if (last != '/' && last != FileManager.SeparatorChar) path += FileManager.SeparatorChar;
            return path;
        }
    }
}
