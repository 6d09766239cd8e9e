#region Using Statements

using System;
using System.Collections.Generic;

using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// One dictionary entry: the word and everything the parser reads from it. Prints as its word.
    /// </summary>
    [Serializable]
    public class TQWord
    {
        #region Fields

        public string word = string.Empty;

        /// <summary>
        /// Flags: a word may be several types at once, e.g. Noun and Adjective.
        /// </summary>
        public WordType wordType;

        /// <summary>
        /// Flags: a verb word may stand for several verb types, e.g. "put" for Drop and Insert.
        /// </summary>
        public VerbType verbType;

        public PrepositionType prepType = PrepositionType.None;

        public DeterminerType determinerType = DeterminerType.None;

        public DirectionType direction;

        public CommandType commandType = CommandType.None;

        /// <summary>
        /// Has_Pair when a later word listed in jointWords joins this one into the entry
        /// "word partner", e.g. "pick" and "up".
        /// </summary>
        public JointWordType jointWordType;

        public List<string> jointWords = new List<string>();

        [SerializeField, TextArea]
        private string homage = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// The fixed reply of a Homage word.
        /// </summary>
        public string Homage
        {
            get { return homage; }
            set { homage = value; }
        }

        #endregion

        public override string ToString()
        {
            return word;
        }
    }
}
