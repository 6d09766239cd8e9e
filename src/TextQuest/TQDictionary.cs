#region Using Statements

using System;
using System.Collections.Generic;

using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Every word the parser knows, read from wordList on first use (Data/words.tsv). Lookups
    /// ignore case, and whole numbers are understood without an entry of their own.
    /// </summary>
    public class TQDictionary : ScriptableObject
    {
        #region Fields

        /// <summary>
        /// Tab-separated, one word per line after a header line. Columns: word, types, verb,
        /// preposition, determiner, direction, command, pairs, homage. Flag columns may hold several
        /// enum names separated by spaces; trailing empty columns may be left out.
        /// </summary>
        public TextAsset wordList;

        #endregion

        #region Variables

        private Dictionary<string, TQWord> words;

        private TrieNode trie;

        #endregion

        #region Properties

        private Dictionary<string, TQWord> Words
        {
            get
            {
                if (words == null)
                    words = ReadWords(wordList.text);

                return words;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The entry itself, not a copy, so changes to it last; null for an unknown word.
        /// </summary>
        public TQWord FindWord(string word)
        {
            TQWord entry;
            if (Words.TryGetValue(word.ToLower(), out entry))
                return entry;

            int number;
            if (int.TryParse(word, out number))
                return new TQWord { word = word, wordType = WordType.Number };

            return null;
        }

        /// <summary>
        /// Known words starting with the prefix, ignoring case, in alphabetical order. Obscenities
        /// and homages are never suggested. The trie is built on first use.
        /// </summary>
        public List<string> FindTrieWords(string prefix)
        {
            if (trie == null)
            {
                trie = new TrieNode();

                foreach (TQWord entry in Words.Values)
                {
                    if ((entry.wordType & (WordType.Obscenity | WordType.Homage)) == 0)
                        trie.Add(entry.word);
                }
            }

            List<string> found = new List<string>();
            TrieNode node = trie;

            foreach (char c in prefix.ToLower())
            {
                if (!node.children.TryGetValue(c, out node))
                    return found;
            }

            node.Collect(found);
            return found;
        }

        /// <summary>
        /// Frees the suggestion trie; the next FindTrieWords builds it again.
        /// </summary>
        public void ClearTrie()
        {
            trie = null;
        }

        private static Dictionary<string, TQWord> ReadWords(string text)
        {
            var result = new Dictionary<string, TQWord>();
            string[] lines = text.Split('\n');

            // The first line names the columns.
            for (int i = 1; i < lines.Length; i++)
            {
                string[] columns = lines[i].TrimEnd('\r').Split('\t');

                if (columns[0].Trim().Length == 0)
                    continue;

                TQWord entry = new TQWord();
                entry.word = columns[0].Trim().ToLower();
                entry.wordType = ParseFlags<WordType>(columns, 1);
                entry.verbType = ParseFlags<VerbType>(columns, 2);
                entry.prepType = ParseFlags<PrepositionType>(columns, 3);
                entry.determinerType = ParseFlags<DeterminerType>(columns, 4);
                entry.direction = ParseFlags<DirectionType>(columns, 5);
                entry.commandType = ParseFlags<CommandType>(columns, 6);
                entry.jointWords = new List<string>(Column(columns, 7).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                entry.jointWordType = entry.jointWords.Count > 0 ? JointWordType.Has_Pair : 0;
                entry.Homage = Column(columns, 8);

                result[entry.word] = entry;
            }

            return result;
        }

        private static string Column(string[] columns, int index)
        {
            return index < columns.Length ? columns[index].Trim() : string.Empty;
        }

        private static T ParseFlags<T>(string[] columns, int index) where T : struct, Enum
        {
            long value = 0;

            foreach (string name in Column(columns, index).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                value |= Convert.ToInt64(Enum.Parse(typeof(T), name));

            return (T)Enum.ToObject(typeof(T), value);
        }

        #endregion

        /// <summary>
        /// One letter per level; a node holding a word ends an entry.
        /// </summary>
        private class TrieNode
        {
            public readonly SortedDictionary<char, TrieNode> children = new SortedDictionary<char, TrieNode>();

            public string word;

            public void Add(string entry)
            {
                TrieNode node = this;

                foreach (char c in entry)
                {
                    TrieNode next;
                    if (!node.children.TryGetValue(c, out next))
                        node.children[c] = next = new TrieNode();
                    node = next;
                }

                node.word = entry;
            }

            public void Collect(List<string> found)
            {
                if (word != null)
                    found.Add(word);

                foreach (TrieNode child in children.Values)
                    child.Collect(found);
            }
        }
    }
}
