/*
 * Gives an interactive object spoken replies. For the Speak verb, phrases are tried in list order
 * and, within each phrase, the sentence's words in order; the first phrase containing any word
 * prints its output with OBJECTNAME replaced by the object's name, resets the parser, reports verb
 * success and returns. Every other verb goes to the base class.
 */
using PoolManager = FendaTo.Common.PoolManager;
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest {
public class Character : InteractiveObject {
    public delegate void CharacterEvent(Character character);
    public event CharacterEvent PhraseRecognized = delegate { };

    public CharacterPhrase unrecognizedPhrase = new CharacterPhrase();
    public List<CharacterPhrase> phrases = new List<CharacterPhrase>();

    protected override void CheckVerb(Sentence sentence, Verb verb, bool spaceAfter = true, bool showName = false) {
      if (verb.verb == VerbType.Speak) {
        for (int i = 0; i < this.phrases.Count; i++) {
          for (int j = 0; j < sentence.sentence.Count; j++) {
            if (this.phrases[i].ContainsWord(sentence.sentence[j])) {
              Parser.OutputResult(this.phrases[i].output.Replace("OBJECTNAME", this.Name), spaceAfter);
              Parser.ResetParser();
              OnVerbSuccess(this, verb);
              if (spaceAfter && verb.destroyAfter) {
                PoolManager.Recycle(this.gameObject);
              }
              return;
            }
          }
        }
        // A sentence of two or more words that matched no phrase gets the fallback reply; a
        // one-word sentence with no match also falls through to the base class.
        if (sentence.sentence.Count > 1) {
          Parser.OutputResult(this.unrecognizedPhrase.output.Replace("OBJECTNAME", this.Name), spaceAfter);
          Parser.ResetParser();
          OnVerbSuccess(this, verb);
          if (spaceAfter && verb.destroyAfter) {
            PoolManager.Recycle(this.gameObject);
          }
          return;
        }
      }

      base.CheckVerb(sentence, verb, spaceAfter, showName);
    }
}
}
