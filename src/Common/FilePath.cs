namespace FendaTo.Common
{
    using UnityEngine;

    /// <summary>
    /// Serializable so a storage location can be picked in the inspector and resolved to a
    /// directory at runtime.
    /// </summary>
    [System.Serializable]
    public class FilePath
    {
        #region Enums

        /// <summary>
        /// The numeric values are what gets serialized; renumbering them changes what saved data
        /// refers to.
        /// </summary>
        public enum PathOptions : byte
        {
            /// <summary>
            /// The root drive of the device.
            /// </summary>
            RootDrive = 10,
            /// <summary>
            /// The Data folder in the game file.
            /// </summary>
            Application = 20,
            /// <summary>
            /// The persistent data path of the device where save files are written.
            /// </summary>
            Data = 30,
            /// <summary>
            /// Custom folder inside the game's data folder. Place game content here.
            /// </summary>
            CustomData = 40,
            /// <summary>
            /// Custom at path. Path starts at root of device.
            /// </summary>
            Custom = 50
        }

        #endregion

        #region Fields

        /// <summary>
        /// Only used together with customPath when this is Custom.
        /// </summary>
        public PathOptions path = PathOptions.RootDrive;  

        [Tooltip("Custom path (starts from the root drive)")]
        public string customPath = string.Empty;

        #endregion

        #region Properties

        public string Path 
        {
            get
            {
                var p = string.Empty;
                switch (path)
                {
                    // Unknown enum values fall back to the root drive.
                    default:
                    case PathOptions.RootDrive:
                        p = FileManager.RootDrivePath;
                        break;
                    case PathOptions.Application:
                        p = Application.dataPath;
                        break;
                    case PathOptions.Data:
                        p = Application.persistentDataPath;
                        break;
                    case PathOptions.CustomData:
                        p = FileManager.CustomPath;
                        break;
                    case PathOptions.Custom:
                        // Plain concatenation with no separator added, so customPath should not
                        // start with a slash. The root already ends in '/'.
                        p = FileManager.RootDrivePath + customPath;
                        break;
                }
                return p;
            }
        }

        #endregion
    }
}
