/*
 * Holds the details of one save file for LoadGameView, which fills these properties from the
 * save's session data and file time and draws their text into infoLabel and timeLabel.
 */
using FendaTo.Common;
using TMPro;
using UnityEngine;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Button that represents a saved game.
    /// </summary>
    public class SaveGameButton : EventButton
    {
        public TextMeshProUGUI infoLabel;
        public TextMeshProUGUI timeLabel;

        /// <summary>
        /// 1-based position assigned by LoadGameView when sorting; typed numbers are matched
        /// against it.
        /// </summary>
        private int index;

        private string path = string.Empty;
        private string playerName = string.Empty;
        private string playerColor = string.Empty;
        private string difficulty = string.Empty;
        private string level = string.Empty;

        /// <summary>
        /// Holds a fixed default until LoadGameView sets the file's write time.
        /// </summary>
        private System.DateTime date = new System.DateTime(1980, 11, 4);
    

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
            }
        }

        public string SaveFilePath
        {
            get { return path; }
            set { path = value; }
        }

        public string Name
        {
            get { return playerName; }
            set { playerName = value; }
        }

        public string Color
        {
            get { return playerColor; }
            set { playerColor = value; }
        }

        public string Difficulty
        {
            get { return difficulty; }
            set { difficulty = value; }
        }

        public string Level
        {
            get { return level; }
            set { level = value; }
        }

        public System.DateTime Date
        {
            get { return date; }
            set { date = value; }
        }
    }

}
