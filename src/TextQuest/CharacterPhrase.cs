/*
 * One reply a character can give, with the trigger words that select it; ContainsWord lowercases
 * both sides, so a parsed "Hello" matches a stored "hello".
 */
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System.Linq;
using FendaTo.Common;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace FendaTo.TextQuest {
[Serializable]
public class CharacterPhrase {
    public DataId id = DataId.None;
    public string output = string.Empty;
    public List<string> words = new List<string>();

    public bool ContainsWord(TQWord word) {
      return (this.words.FirstOrDefault(w => w.ToLower() == word.word.ToLower()) != null);
    }
}
}
