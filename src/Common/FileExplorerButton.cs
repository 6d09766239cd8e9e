/*
 * A clickable list entry for one file-system item. SetInfo shows the item's name, keeps the full
 * path in filePath for click handlers to read, and picks the directory or file sprite by checking
 * the path on disk.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common
{
    public class FileExplorerButton : Button
    {
        #region Fields

        public Text label;
        public Image icon;
        public Sprite directoryIcon;
        public Sprite fileIcon;

        public string filePath = string.Empty;

        #endregion

        #region Methods

        public virtual void SetInfo(string path)
        {
            label.text = FileManager.GetFileName(path);
            filePath = path;
            if (FileManager.DirectoryAtPath(path))
            {
                icon.sprite = directoryIcon;
            }
            else
            {
                icon.sprite = fileIcon;
            }
        }

        #endregion
    }
}
