/*
 * Turns a line of player input into Sentence objects and hands each one to its direct objects and
 * to the session. Words are looked up in the dictionary and cut at conjunctions. Each part then
 * runs a chain of private steps, each calling the next: joint words, obscenities, commands,
 * homages, verb checks, determiner, quantity, direction, direct object, then indirect object.
 * FinishParsing queues the result. Any step can end the chain by printing a message and calling
 * StopParser, which marks the whole input as failed. All state is static, and the cached verb,
 * subjects, indirect objects and adjectiveOnly and indirectObjectOnly flags outlive a failed
 * input, so the next line can answer a "Which ...?" question.
 */
using System.Linq;
using System.Collections.Generic;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Takes comparable input and turns into a sentence object
    /// </summary>
    public static class Parser
    {
        private static Inventory inventory;
        /// <summary>
        /// Fetched lazily from Global the first time it is read, and fetched again whenever the
        /// stored reference tests false in the `!` check. Direct-object and indirect-object lookup
        /// fall back to it after nearby and global objects fail to match.
        /// </summary>
        public static Inventory Inventory
        {
            get
            {
                if (!inventory)
                {
                    inventory = Global.Get<Inventory>();
                }

                return inventory;
            }
        }

        private static TQDictionary dictionary;
        /// <summary>
        /// Uses the same lazy pattern as Inventory. Every word of every input is looked up here,
        /// and joint words are found by looking up two words joined by a space.
        /// </summary>
        public static TQDictionary Dictionary
        {
            get
            {
                if (!dictionary)
                {
                    dictionary = Global.Dictionary;
                }

                return dictionary;
            }
        }

        private static GlobalInteractions globalInteractions;
        /// <summary>
        /// Returns the list held by the GlobalInteractions component, not the component itself.
        /// Objects in it can be chosen by name as direct or indirect objects even when they are not
        /// among the interacting objects.
        /// </summary>
        public static List<InteractiveObject> GlobalInteractions
        {
            get
            {
                if (!globalInteractions)
                {
                    globalInteractions = Global.GlobalInteractions;
                }

                return globalInteractions.globalInteractions;
            }
        }

        /// <summary>
        /// Objects the player is currently dealing with, searched first when a noun is matched.
        /// Every ResetParser call drops entries whose Model reports inactive unless they are
        /// InContainer, so the list shrinks as objects are hidden.
        /// </summary>
        public static List<InteractiveObject> interactingObjects = new List<InteractiveObject>();
        /// <summary>
        /// Interacting objects minus those flagged ignoreInGroups, used when the determiner is of
        /// the All type, so "all" skips the flagged ones. A new list is built on every read, so
        /// changing the result leaves interactingObjects untouched.
        /// </summary>
        public static List<InteractiveObject> InferredInteractions
        {
            get
            {
                return interactingObjects.Where((d) => { return !d.ignoreInGroups; }).ToList();
            }
        }

        /// <summary>
        /// Candidates carried from one input to the next. After a direct object is chosen it
        /// becomes the single cached subject. A "Which ...?" question replaces the list with the
        /// offered choices, so an adjective-only reply can pick among them.
        /// </summary>
        private static List<InteractiveObject> cachedSubjects = new List<InteractiveObject>();
        /// <summary>
        /// The indirect-object counterpart of cachedSubjects, filled only when a "Which ...?"
        /// question is asked about the indirect object.
        /// </summary>
        private static List<InteractiveObject> cachedIndirectObjects = new List<InteractiveObject>();
        /// <summary>
        /// The last verb seen. A later sentence with no verb of its own, such as a bare answer to a
        /// question, borrows it, and every question text quotes its word.
        /// </summary>
        private static TQWord cachedVerb = null;
        /// <summary>
        /// The noun words chosen for the sentence now being parsed. ResetParser clears both, so the
        /// reset in FinishParsing keeps one part's nouns from leaking into the next part of the
        /// same input.
        /// </summary>
        private static TQWord dirObj = null;
        private static TQWord indirObj = null;
        /// <summary>
        /// Set while the player is answering a question about the indirect object. SetDirection
        /// then takes the cached subjects as the direct object and skips straight to
        /// indirect-object parsing.
        /// </summary>
        private static bool indirectObjectOnly = false;
        /// <summary>
        /// Set while a "Which ...?" question is pending, so the reply may consist only of
        /// adjectives. An adjective at the end of the sentence is then accepted, and the object is
        /// picked by filtering the cached candidates. Any noun in the reply clears it in
        /// ValidateSentence.
        /// </summary>
        private static bool adjectiveOnly = false;
        /// <summary>
        /// True when the direct object came from a noun the player typed rather than from a
        /// fallback. Only then may that same object also be chosen as the indirect object.
        /// </summary>
        private static bool explicitDO = false;

        /// <summary>
        /// Parts that reached FinishParsing during the current input. SetMultipleSentences acts on
        /// them only after every part has been parsed.
        /// </summary>
        private static List<Sentence> outputSentences = new List<Sentence>();
        /// <summary>
        /// Cleared by StopParser when any step rejects the input. While it is false, queued parts
        /// are logged as failures instead of being acted on. It becomes true again only through a
        /// ResetParser call that also clears the queue, or at the start of each input.
        /// </summary>
        private static bool sentencesValidated = true;

        /// <summary>
        /// When true, each input with unknown words is appended to wordlog.txt in the save
        /// directory, as the unknown words followed by the whole input.
        /// </summary>
        public static bool logUnknownWords = false;
        /// <summary>
        /// Enables the Debug.Log tracing throughout the chain. Each debug block only builds strings
        /// and logs them.
        /// </summary>
        public static bool debug;

        public static List<string> GetSuggestions(string prefix)
        {
            return Dictionary.FindTrieWords(prefix);
        }

        public static void ClearDictionaryTrie()
        {
            Dictionary.ClearTrie();
        }

        /// <summary>
        /// Appends the objects without checking for duplicates, so an object passed twice, or in
        /// two calls, is listed twice. RemoveInteractedObjects takes out one copy per argument,
        /// since List.Remove removes only the first match.
        /// </summary>
        public static void SetInteractedObjects(params InteractiveObject[] objects)
        {
            if (debug)
            {
                string interactions = string.Empty;
                for (int i = 0; i < GlobalInteractions.Count; i++)
                {
                    interactions += GlobalInteractions[i].names[0] + "\n";
                }
                for (int i = 0; i < objects.Length; i++)
                {
                    if (i == objects.Length - 1)
                    {
                        interactions += objects[i].names[0];
                    }
                    else
                    {
                        interactions += objects[i].names[0] + "\n";
                    }
                }
                Debug.Log("Interacting with " + interactions);
            }
            foreach (InteractiveObject io in objects)
            {
                interactingObjects.Add(io);
            }
        }

        public static void RemoveInteractedObjects(params InteractiveObject[] objects)
        {
            foreach (InteractiveObject io in objects)
            {
                if (interactingObjects.Contains(io))
                {
                    interactingObjects.Remove(io);
                }
            }
        }

        /// <summary>
        /// Makes target the only cached subject. A following sentence with no noun falls back to it
        /// in SetDirectObject when no interacting object is registered. A new list is assigned
        /// rather than the old one being cleared.
        /// </summary>
        public static void SetCachedSubject(InteractiveObject target)
        {
            if (debug)
            {
                Debug.Log("Setting cached subject to " + target.names[0]);
            }

            List<InteractiveObject> list = new List<InteractiveObject>(1);
            list.Add(target);
            cachedSubjects = list;
        }

        /// <summary>
        /// Sets the verb that sentences without one of their own fall back to. While it is set,
        /// ValidateSentence accepts an input with no verb.
        /// </summary>
        public static void SetCachedVerb(TQWord _verb)
        {
            if (debug)
            {
                Debug.Log("Setting cached verb to " + _verb.word);
            }

            cachedVerb = _verb;
        }

        /// <summary>
        /// Makes the next input be read as an answer for the indirect object. SetDirection then
        /// reuses the cached subjects as the direct object.
        /// </summary>
        public static void SetIndirectObjectOnly(bool _indirectObjectOnly)
        {
            if (debug)
            {
                Debug.Log("Setting IO Only to " + _indirectObjectOnly);
            }

            indirectObjectOnly = _indirectObjectOnly;
        }

        /// <summary>
        /// Stops the parser from parsing and can reset it.
        /// </summary>
        /// <param name="resetCache">If true, resets cached subjects, verb, and basic settings</param>
        /// <param name="resetSentences">If true, resets sentences to output.</param>
        public static void StopParser(bool resetCache=false, bool resetSentences=false, bool resetInteractions = false)
        {
            if (debug)
            {
                Debug.Log("Stopping Parser!");
            }

            // The reset comes first and the failure mark afterwards. A reset with resetSentences
            // sets sentencesValidated back to true, so reversing the two calls would leave the
            // input looking valid.
            ResetParser(resetCache, resetSentences, resetInteractions);
            sentencesValidated = false;
        }

        /// <summary>
        /// Resets the parser without throwing errors.
        /// </summary>
        public static void ResetParser(bool cachedInfo=false, bool sentenceInfo=false, bool interactionInfo = false)
        {
            if (debug)
            {
                Debug.Log("Resetting" + (cachedInfo ? " whole " : " ") + "Parser!");
            }

            // Cached state is kept by default, so a failed input's open question still applies to
            // the next line. It is cleared only when a caller asks for it.
            if (cachedInfo)
            {
                cachedSubjects.Clear();
                cachedIndirectObjects.Clear();
                cachedVerb = null;
                indirectObjectOnly = false;
                adjectiveOnly = false;
            }

            if (sentenceInfo)
            {
                outputSentences.Clear();
                sentencesValidated = true;
            }

            if (interactionInfo)
            {
                interactingObjects.Clear();
            }

            // These three are reset on every call because they describe only the part just parsed.
            // FinishParsing relies on this between the parts of one input.
            dirObj = null;
            indirObj = null;
            explicitDO = false;

            // Runs on every reset, including the one at the start of each input. Objects whose
            // Model reports inactive are dropped unless they are InContainer.
            interactingObjects = interactingObjects.Where((io) => { return io.Model.activeSelf || io.InContainer; }).ToList();
        }

        /// <summary>
        /// Receives a user input and turns it into a sentence.
        /// </summary>
        /// <param name="input">The list of words.</param>
        public static void RecieveInput(string input)
        {
            // Input wrapped in matching double or single quotes is printed back without the quotes
            // instead of being parsed, and all cached state and queued parts are reset. Because &&
            // binds tighter than ||, the same quote style must open and close the text. A lone
            // quote character also qualifies and prints an empty string.
            if (input.StartsWith("\"") && input.EndsWith("\"") || input.StartsWith("'") && input.EndsWith("'"))
            {
                // Trims double quotes first and then single quotes from both ends. For example,
                // "'hi'" wrapped in double quotes becomes hi.
                string output = input.Trim(new char[] { '\"' }).Trim(new char[] { '\'' });
                OutputResult(output);
                ResetParser(true, true);
            }
            else
            {
                // Splits on spaces and the listed punctuation and drops empty pieces. For example,
                // "take key, then door!" gives take, key, then, door.
                string[] words = input.Split(new char[] { ' ', '.', ',', '/', ':', '!', '?' }, System.StringSplitOptions.RemoveEmptyEntries);
                RecieveInput(words);
            }
        }

        /// <summary>
        /// Receives a user input and turns it into a sentence.
        /// </summary>
        /// <param name="input">The list of words.</param>
        public static void RecieveInput(string[] input)
        {
            if (debug)
            {
                string words = "Receiving input: ";
                for (int i = 0; i < input.Length; i++)
                {
                    words += input[i] + " ";
                }
                Debug.Log(words);
            }

            // This reset clears only the per-part nouns and prunes the interacting objects. The
            // cached verb and subjects stay, so this input can answer a pending question.
            // sentencesValidated is set true because an earlier StopParser may have left it false.
            ResetParser();
            sentencesValidated = true;
            // The string overload already drops empty entries. This filter covers callers that
            // pass an array directly.
            input = input.Where((w) => { return w != string.Empty; }).ToArray();
            List<TQWord> foundWords = new List<TQWord>(input.Length);
            List<string> missingWords = new List<string>();

            for (int i = 0; i < input.Length; i++)
            {
                // Each word is looked up on its own. Two-word entries are formed later, in
                // SetJointWords.
                TQWord word = Dictionary.FindWord(input[i]);

                if (word == null)
                {
                    if (debug)
                    {
                        Debug.Log("Word '" + input[i] + "' not recognized.");
                    }
                    missingWords.Add(input[i]);
                }
                else
                {
                    // Later matching depends on this lowercasing. Global objects are found by
                    // comparing their lowercased names with this word, and inventory adjectives
                    // are lowercased before being compared with it.
                    word.word = word.word.ToLower();
                    foundWords.Add(word);
                }
            }

            // A single unknown word rejects the whole input before any part is built, and the
            // cached state is left for the next line.
            if (missingWords.Count > 0)
            {
                if (debug)
                {
                    Debug.Log("Words [" + missingWords.ToDelimitedString(",") + "] not recognized.");
                }

                if (logUnknownWords)
                {
                    FileManager.WriteToFile(string.Format("[{0}] - [{1}]\n", missingWords.ToDelimitedString(","), input.ToDelimitedString(",")), SessionUtility.SaveDirectoryPath + "/wordlog.txt");
                }

                for (int i = 0; i < missingWords.Count; i++)
                {
                    AnalyticsManager.CreateCustomEvent("Unknown Word", new AnalyticsEventData("Word", missingWords[i]), new AnalyticsEventData("Sentence", input.ToDelimitedString(",")));
                }

                if (missingWords.Count > 1)
                {
                    string output = "I do not understand the words: ";

                    for (int i = 0; i < missingWords.Count; i++)
                    {
                        if (i < missingWords.Count - 1)
                        {
                            output += string.Format("'{0}', ", missingWords[i]);
                        }
                        else
                        {
                            output += string.Format("and '{0}'.", missingWords[i]);
                        }
                    }
                    OutputResult(output);
                }
                else
                {
                    OutputResult("I do not understand the word '" + missingWords[0] + "'.");
                }
                // Only the per-part fields are reset, and sentencesValidated stays true, since
                // nothing was queued.
                ResetParser();
            }
            else
            {
                SetMultipleSentences(foundWords);
            }
        }

        /// <summary>
        /// Outputs a result.
        /// </summary>
        /// <param name="output">What the output should say.</param>
        /// <param name="spaceAfter">Should the output have a space after it.</param>
        public static void OutputResult(string output, bool spaceAfter=true)
        {
            if (debug)
            {
                Debug.Log("Sentence Output is: " + output);
            }

            // Output is dropped silently when the InputView is not open. The HIGHLIGHTCOLOR
            // placeholder in any message is replaced by "#" followed by the string ColorCheck
            // returns for yellow.
            if (UI.Get<InputView>().IsOpen)
            {
                UI.Get<InputView>().ShowSingleText(output.Replace("HIGHLIGHTCOLOR", "#" + GlobalVariables.ColorCheck(TextColors.Yellow, false)), spaceAfter);
            }
        }

        /// <summary>
        /// Splits the word list at conjunctions, parses each part through the whole chain, then
        /// acts on the queued parts. Parsing every part first lets a part with no object borrow
        /// direct objects from its neighbours.
        /// </summary>
        private static void SetMultipleSentences(List<TQWord> sentence)
        {
            if (debug)
            {
                Debug.Log("Setting sentences...");
            }

            List<List<TQWord>> sentences = new List<List<TQWord>>();
            int sentenceCount = 1;
            int lastConjunction = 0;

            // A conjunction needs at least one word on each side, so "and take key" or "take key
            // and" rejects the whole input. Two conjunctions in a row pass this check and leave an
            // empty part between them.
            for (int i = 0; i < sentence.Count; i++)
            {
                if (sentence[i].wordType.Contains(WordType.Conjunction))
                {
                    if (sentence.Count - i > 1 && i > 0)
                    {
                        sentenceCount++;
                    }
                    else
                    {
                        OutputResult("You used '" + sentence[i].word + "' in a way I don't understand.");
                        StopParser();
                        return;
                    }
                }
            }

            // Each pass copies words from lastConjunction up to the next conjunction. For "take
            // key and open door" the count is 2. The first pass takes take and key and sets
            // lastConjunction to 3, and the second pass takes open and door.
            for (int i = 0; i < sentenceCount; i++)
            {
                sentences.Add(new List<TQWord>());

                for (int k = lastConjunction; k < sentence.Count; k++)
                {
                    if (!sentence[k].wordType.Contains(WordType.Conjunction))
                    {
                        sentences[i].Add(sentence[k]);
                    }
                    else
                    {
                        lastConjunction = k + 1;
                        break;
                    }
                }
            }

            // Every part is parsed even after an earlier part has been rejected. The rejection
            // shows up only through sentencesValidated in the loop that follows.
            for (int i = 0; i < sentences.Count; i++)
            {
                SetJointWords(sentences[i]);
            }
            // Queued parts are acted on in order. sentencesValidated is checked again on each
            // pass, so anything that clears it while an earlier part is handled turns the
            // remaining parts into logged failures.
            for (int i = 0; i < outputSentences.Count; i++)
            {
                if (sentencesValidated)
                {
                    // A part with no direct object borrows from the parts after it first, then
                    // from those before it, stopping at the first part that has any. In "take and
                    // eat apple", if no fallback object was found for "take", it takes the objects
                    // of "eat apple".
                    if (outputSentences[i].directObjects.Count == 0)
                    {
                        int x = i + 1;
                        while (outputSentences[i].directObjects.Count == 0)
                        {
                            if (x >= outputSentences.Count)
                            {
                                break;
                            }
                            outputSentences[i].SetDirectObjects(outputSentences[x].directObjects.ToArray());
                            x++;
                        }

                        x = i - 1;
                        while (outputSentences[i].directObjects.Count == 0)
                        {
                            if (x < 0)
                            {
                                break;
                            }
                            outputSentences[i].SetDirectObjects(outputSentences[x].directObjects.ToArray());
                            x--;
                        }
                    }

                    // If there is still no object and a verb is cached, the player is asked what
                    // to act on, and the cache is kept so a reply naming only the object completes
                    // the command. With no cached verb, everything is reset. Either way, the
                    // remaining parts are not handled.
                    if (outputSentences[i].directObjects.Count == 0)
                    {
                        if (debug)
                        {
                            Debug.Log("Sentence [" + outputSentences[i].Value + "] has no subject.");
                        }
                        if (cachedVerb != null)
                        {
                            OutputResult("What would you like to " + cachedVerb.word.ToLower() + "?");
                            StopParser(false, true);
                        }
                        else
                        {
                            OutputResult("I did not understand that sentence.");
                            StopParser(true, true);
                        }

                        return;
                    }

                    bool lastSentence = false;
                    // Grouping starts as a guess from the counts. It is kept only if some part has
                    // several objects or has an object other than the first part's. So "take key
                    // and drop key" is not grouped, while "take key and drop coin" is.
                    bool groupedInteractions = outputSentences.Count > 1 || outputSentences[i].directObjects.Count > 1;

                    if (groupedInteractions)
                    {
                        groupedInteractions = false;
                        // The first sentence has borrowed or found an object by now; a later one
                        // may have none yet, and borrows one of those compared here.
                        InteractiveObject checkObj = outputSentences[0].directObjects[0];
                        foreach (Sentence s in outputSentences)
                        {
                            if (s.directObjects.Count > 1 || s.directObjects.Count == 1 && s.directObjects[0] != checkObj)
                            {
                                groupedInteractions = true;
                                break;
                            }
                        }
                    }

                    // CheckPhrase runs for every direct object of every part. lastSentence becomes
                    // true only for the final object of the final part: with two parts where the
                    // second has objects A and B, only B's call sees true.
                    for (int x = 0; x < outputSentences[i].directObjects.Count; x++)
                    {
                        if (x >= outputSentences[i].directObjects.Count - 1 && i >= outputSentences.Count - 1)
                        {
                            lastSentence = true;
                        }
                        outputSentences[i].directObjects[x].CheckPhrase(outputSentences[i], lastSentence, groupedInteractions);
                    }

                    // Raised once per part, after all of its direct objects have handled it.
                    Session.OnParserOutput(outputSentences[i]);

                    // The reset after the last part also empties outputSentences. That ends this
                    // loop, because its bound is read again on each pass.
                    if (i == outputSentences.Count - 1)
                    {
                        if (debug)
                        {
                            Debug.Log("All sentences successful!");
                        }
                        ResetParser(true, true);
                    }
                }
                else
                {
                    // Each remaining part is logged even when debug is off, and is not acted on.
                    Debug.Log(outputSentences[i].Value + ": FAILURE");
                }
            }

            if (debug)
            {
                Debug.Log("End sentences being output.");
            }
            // When sentencesValidated is still true, as after success or when nothing was queued,
            // everything cached is cleared. After a failure only the queue is cleared, and the
            // cached verb, subjects and flags stay for the next input. Either way
            // sentencesValidated ends up true.
            ResetParser(sentencesValidated, true);
        }

        /// <summary>
        /// Merges a word flagged Has_Pair with a later word from its jointWords into the dictionary
        /// entry for both words joined by a space. The partner may be any later word, and it is
        /// removed so it is not read again. For example, if "pick" listed "up", then "pick the key
        /// up" would become "pick up", the, key. Only the first partner found is used, and if the
        /// joined entry is absent the first word stays alone and the partner remains.
        /// </summary>
        private static void SetJointWords(List<TQWord> sentence)
        {
            if (debug)
            {
                Debug.Log("Setting joint words...");
            }

            List<TQWord> finalWords = new List<TQWord>();

            for (int i = 0; i < sentence.Count; i++)
            {
                if (!sentence[i].jointWordType.Contains(JointWordType.Has_Pair))
                {
                    finalWords.Add(sentence[i]);
                }
                else
                {
                    // A paired word that is the last word has nothing after it to join, so it is
                    // kept as is.
                    if (sentence.Count - i > 1)
                    {
                        if (sentence[i].jointWords.Count > 0)
                        {
                            bool paired = false;

                            for (int p = i + 1; p < sentence.Count && !paired; p++)
                            {
                                foreach (string s in sentence[i].jointWords)
                                {
                                    if (sentence[p].word.ToLower() == s.ToLower())
                                    {
                                        TQWord joint = Dictionary.FindWord(sentence[i].word + " " + sentence[p].word);

                                        if (joint != null)
                                        {
                                            finalWords.Add(joint);
                                            sentence.RemoveAt(p);
                                        }
                                        else
                                        {
                                            finalWords.Add(sentence[i]);
                                        }

                                        paired = true;
                                        break;
                                    }
                                }
                            }

                            if (!paired)
                            {
                                finalWords.Add(sentence[i]);
                            }
                        }
                        else
                        {
                            finalWords.Add(sentence[i]);
                        }
                    }
                    else
                    {
                        finalWords.Add(sentence[i]);
                    }
                }
            }

            // The merged list becomes a Sentence. Each check that follows either ends the chain or
            // calls the next one.
            Sentence s_sentence = new Sentence(finalWords);
            CheckForObscenities(s_sentence);
        }

        private static void CheckForObscenities(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Checking for obscenities...");
            }

            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                // Any word that carries the Obscenity type rejects the input and clears the cache
                // and the queued parts.
                if (sentence.sentence[i].wordType.Contains(WordType.Obscenity))
                {
                    OutputResult("Such language!");
                    StopParser(true, true);
                    return;
                }
            }

            CheckCommands(sentence);
        }

        private static void CheckCommands(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Checking for commands...");
            }

            bool commandAllowed = true;

            // A Command word runs only if every word before it is an Examine verb or a
            // preposition. Because commandAllowed starts true, a command as the first word runs.
            // The == test matches words whose type is Command alone, unlike the Contains tests
            // used for most other types.
            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                if (sentence.sentence[i].wordType == WordType.Command)
                {
                    if (!commandAllowed)
                    {
                        OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                        StopParser();
                        return;
                    }

                    // The command is handled by ParserUtility. The part is neither queued nor
                    // marked as failed, and words after the command are not read.
                    ParserUtility.DoInputControl(sentence.sentence[i]);
                    ResetParser();
                    return;
                }
                else if (sentence.sentence[i].verbType == VerbType.Examine || sentence.sentence[i].wordType == WordType.Preposition)
                {
                    commandAllowed = true;
                }
                else
                {
                    commandAllowed = false;
                }
            }

            CheckHomages(sentence);
        }

        private static void CheckHomages(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Checking homages...");
            }

            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                // A homage word replaces the whole part with its own canned reply. As with a
                // command, the part is not queued and the input is not marked as failed.
                if (sentence.sentence[i].wordType.Contains(WordType.Homage))
                {
                    OutputResult(sentence.sentence[i].Homage);
                    ResetParser();
                    return;
                }
            }

            ValidateSentence(sentence);
        }

        private static void ValidateSentence(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Validating sentence...");
            }

            int verbCount = 0;
            int nounCount = 0;
            bool isSpeaking = false;

            // Counts only words typed purely as Verb. Once a Speak verb has been seen, extra verbs
            // are allowed. With plain verbs V1 and V2 and a Speak verb S, "V1 V2" fails at V2, "S
            // V1" passes, and "V1 V2 S" fails because S is reached too late.
            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                if (sentence.sentence[i].wordType == WordType.Verb)
                {
                    verbCount++;
                    if (sentence.sentence[i].verbType == VerbType.Speak)
                    {
                        isSpeaking = true;
                    }

                    if (verbCount > 1 && !isSpeaking)
                    {
                        if (debug)
                        {
                            Debug.Log("Too many verbs.");
                        }
                        OutputResult("There were too many verbs in that sentence!");
                        StopParser();
                        return;
                    }
                }
            }

            // This loop runs after isSpeaking is final, so a Speak verb anywhere allows more than
            // two nouns. Any noun ends a pending adjective-only answer, and a second noun ends
            // indirect-object-only mode.
            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                if (sentence.sentence[i].wordType == WordType.Noun)
                {
                    nounCount++;
                    adjectiveOnly = false;

                    if (nounCount > 1)
                    {
                        indirectObjectOnly = false;
                    }

                    if (nounCount > 2 && !isSpeaking)
                    {
                        if (debug)
                        {
                            Debug.Log("Too many nouns.");
                        }
                        OutputResult("There were too many nouns in that sentence!");
                        StopParser();
                        return;
                    }
                }
            }

            // Dual-type verb words are not counted above. A sentence whose only verb word also
            // carries another type passes here only when a verb is already cached.
            if (verbCount == 0 && cachedVerb == null)
            {
                OutputResult("There were no verbs in that sentence!");
                StopParser();
                return;
            }

            SetVerb(sentence);
        }

        private static void SetVerb(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting verb...");
            }

            List<TQWord> wordVerbs = new List<TQWord>();
            List<TQWord> dualVerbs = new List<TQWord>();

            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                if (sentence.sentence[i].wordType == WordType.Verb)
                {
                    wordVerbs.Add(sentence.sentence[i]);
                }
                else if (sentence.sentence[i].wordType.Contains(WordType.Verb))
                {
                    dualVerbs.Add(sentence.sentence[i]);
                }
            }

            // Invalid
            if (wordVerbs.Count == 0 && dualVerbs.Count == 0 && cachedVerb == null)
            {
                OutputResult("There was no verb in that sentence!");
                StopParser();
                return;
            }

            // A pure verb wins over a dual-type one, and either becomes the cached verb. Only when
            // neither is present is the cached verb reused, and it is left unchanged.
            if (wordVerbs.Count > 0)
            {
                // Several pure verbs get past ValidateSentence only alongside a Speak verb, and
                // they are still rejected here.
                if (wordVerbs.Count > 1)
                {
                    OutputResult("There were too many verbs in that sentence!");
                    StopParser();
                    return;
                }
                sentence.verb = wordVerbs[0];
                cachedVerb = sentence.verb;
            }

            if (dualVerbs.Count > 0 && sentence.verb == null)
            {
                sentence.verb = dualVerbs[0];
                cachedVerb = sentence.verb;
            }

            if (sentence.verb == null && cachedVerb != null)
            {
                sentence.verb = cachedVerb;
            }

            ValidateConversation(sentence);
        }

        private static void ValidateConversation(Sentence sentence)
        {
            // A conversation may later have adjectives in any position and an indirect object that
            // is absent from the inventory without an error.
            if (sentence.verb != null && sentence.verb.verbType == VerbType.Speak)
            {
                sentence.isConversation = true;
            }

            SetDeterminer(sentence);
        }

        private static void SetDeterminer(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting determiner...");
            }

            // Only the first word carrying the Determiner type is kept. A determiner of the All
            // type later makes a sentence with no noun apply to every inferred interaction.
            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                if (sentence.sentence[i].wordType.Contains(WordType.Determiner))
                {
                    sentence.determiner = sentence.sentence[i];
                    break;
                }
            }

            if (debug)
            {
                Debug.Log("Determiner set to: " + (sentence.determiner == null ? "NULL" : sentence.determiner.word));
            }
            SetQuantity(sentence);
        }

        private static void SetQuantity(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting quantity...");
            }

            // The first Number word gives the quantity, converted by ToInt with 1 passed to it,
            // and later number words are ignored. With no number word, the quantity keeps whatever
            // value the Sentence already had.
            for (int i = 0; i < sentence.sentence.Count; i++)
            {
                if (sentence.sentence[i].wordType.Contains(WordType.Number))
                {
                    sentence.quantity = sentence.sentence[i].word.ToInt(1);
                    break;
                }
            }

            if (debug)
            {
                Debug.Log("Quantity set to: " + sentence.quantity);
            }
            SetDirection(sentence);
        }

        private static void SetDirection(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting direction...");
            }

            // The direction word is excluded from both adjective scans, so a direction that is
            // also typed as an adjective is not read as one.
            sentence.direction = ParserUtility.GetDirection(sentence);

            if (debug)
            {
                Debug.Log("Direction set to: " + (sentence.direction == null ? "NULL" : sentence.direction.word));
            }

            // When answering for the indirect object, the cached subjects become the direct object
            // and count as named, so one of them may also become the indirect object. This path
            // skips CompleteDirectObject, so adjectiveOnly is not cleared and SetIndirectObject
            // filters the cached indirect objects.
            if (indirectObjectOnly)
            {
                if (debug)
                {
                    Debug.Log("IO only, skipping Direct Object adjectives.");
                }

                sentence.SetDirectObjects(cachedSubjects.ToArray());
                explicitDO = true;
                SetIOAdjectives(sentence);
            }
            else
            {
                SetDOAdjectives(sentence);
            }
        }

        private static void SetDOAdjectives(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting Direct Object adjectives.");
            }

            // prepCount ends as the index of the first preposition. The loop finds the same word
            // Find returned, only so it can count the words before it.
            int prepCount = 0;
            TQWord firstPrep = sentence.sentence.Find((w) => { return w.wordType.Contains(WordType.Preposition); });

            if (firstPrep != null)
            {
                for (int i = 0; i < sentence.sentence.Count; i++)
                {
                    if (sentence.sentence[i].wordType.Contains(WordType.Preposition))
                    {
                        firstPrep = sentence.sentence[i];
                        break;
                    }
                    prepCount += 1;
                }
            }
            else
            {
                // With no preposition the direct object noun marks the split point instead; if
                // there is no noun either, the whole sentence is read, e.g. "rusty" answering a
                // "Which..." question.
                TQWord directObj = ParserUtility.GetNoun(sentence);
                if (directObj != null)
                {
                    firstPrep = directObj;
                    prepCount = sentence.sentence.IndexOf(firstPrep);
                }
                else
                {
                    prepCount = sentence.sentence.Count;
                }
            }

            int first = 0;
            int last = 0;

            // The split decides which side holds the direct object. For None and After it is the
            // words before the split; for Before it is the words from the split to the end. For
            // "unlock red door with key" with "with" of type After, prepCount is 3 and unlock, red
            // and door are scanned.
            if (firstPrep != null)
            {
                switch (firstPrep.prepType)
                {
                    case PrepositionType.None:
                        first = 0;
                        last = prepCount;
                        break;
                    case PrepositionType.After:
                        first = 0;
                        last = prepCount;
                        break;
                    case PrepositionType.Before:
                        first = prepCount;
                        last = sentence.sentence.Count;
                        break;
                }
            }
            else
            {
                first = 0;
                last = prepCount;
            }

            // Only words typed purely as Adjective count here. Each must be followed by a noun or
            // another adjective, unless an adjective-only answer is pending or the sentence is a
            // conversation. The check reads the next word of the whole sentence, not only words
            // inside the scanned range.
            for (int i = first; i < last; i++)
            {
                if (sentence.direction != sentence.sentence[i] && sentence.sentence[i].wordType == WordType.Adjective)
                {
                    if (i != sentence.sentence.Count - 1)
                    {
                        if (!sentence.sentence[i + 1].wordType.Contains(WordType.Noun) && !sentence.sentence[i + 1].wordType.Contains(WordType.Adjective) && !adjectiveOnly && !sentence.isConversation)
                        {
                            OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                            StopParser();
                            return;
                        }
                        else
                        {
                            sentence.doAdjectives.Add(sentence.sentence[i]);
                        }
                    }
                    else
                    {
                        if (!adjectiveOnly && !sentence.isConversation)
                        {
                            OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                            StopParser();
                            return;
                        }
                        else
                        {
                            sentence.doAdjectives.Add(sentence.sentence[i]);
                        }
                    }
                }
            }

            SetDirectObject(sentence);
        }

        private static void SetDirectObject(Sentence sentence, bool plurals = false)
        {
            if (debug)
            {
                Debug.Log("Setting Direct Object.");
            }

            // When answering a "Which ...?" question, each cached candidate that has any of the
            // given adjectives is kept. One match, or as many matches as candidates, settles it.
            // For example, with a brass key and an iron key cached, "iron" leaves one match if
            // only the iron key lists that adjective.
            if (adjectiveOnly)
            {
                if (debug)
                {
                    Debug.Log("Setting Direct Object based on Adjectives.");
                }

                List<InteractiveObject> newSubjects = new List<InteractiveObject>();

                foreach (InteractiveObject ai in cachedSubjects)
                {
                    for (int i = 0; i < sentence.doAdjectives.Count; i++)
                    {
                        // An object matching several adjectives is added once.
                        if (ai.CheckAdjectives(sentence.doAdjectives[i].word))
                        {
                            newSubjects.Add(ai);
                            break;
                        }
                    }
                }

                // When there are no cached candidates, both counts are zero, so the sentence goes
                // on with no direct object.
                if (newSubjects.Count == 1 || newSubjects.Count == cachedSubjects.Count)
                {
                    sentence.directObjects = new List<InteractiveObject>(newSubjects);
                    CompleteDirectObject(sentence);
                    return;
                }
                else
                {
                    string message = "Which ";

                    for (int i = 0; i < sentence.doAdjectives.Count; i++)
                    {
                        if (i == sentence.doAdjectives.Count - 1)
                        {
                            message += sentence.doAdjectives[i] + " ";
                        }
                        else
                        {
                            message += sentence.doAdjectives[i] + ", ";
                        }
                    }

                    message += ParserUtility.GetSharedName(newSubjects).ToLower() + " would you like to " + cachedVerb.word + "?\n";

                    for (int i = 0; i < newSubjects.Count; i++)
                    {
                        if (i == newSubjects.Count - 1)
                        {
                            message += " or " + newSubjects[i].Name + "?";
                        }
                        else
                        {
                            message += newSubjects[i].Name + ",";
                        }
                    }

                    // The question stays open: StopParser without a cache reset leaves the
                    // narrowed candidates and adjectiveOnly for the next input.
                    OutputResult(message);
                    cachedSubjects = new List<InteractiveObject> (newSubjects);
                    adjectiveOnly = true;
                    StopParser();
                    return;
                }
            }

            // With a preposition of the After type, the direct object is the first noun before it;
            // with any other type, it is the first noun from the preposition onward. The chosen
            // verb word is skipped, which matters when it also carries the Noun type.
            TQWord prep = sentence.sentence.Find((w) => { return w.wordType.Contains(WordType.Preposition); });

            if (prep != null)
            {
                int prepCount = 0;

                for (int i = 0; i < sentence.sentence.Count; i++)
                {
                    if (sentence.sentence[i].wordType.Contains(WordType.Preposition))
                    {
                        prep = sentence.sentence[i];
                        break;
                    }
                    prepCount += 1;
                }

                if (prep.prepType == PrepositionType.After)
                {
                    for (int i = 0; i < prepCount; i++)
                    {
                        if (sentence.sentence[i].wordType.Contains(WordType.Noun) && sentence.sentence[i] != sentence.verb)
                        {
                            dirObj = sentence.sentence[i];
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = prepCount; i < sentence.sentence.Count; i++)
                    {
                        if (sentence.sentence[i].wordType.Contains(WordType.Noun) && sentence.sentence[i] != sentence.verb)
                        {
                            dirObj = sentence.sentence[i];
                            break;
                        }
                    }
                }
            }
            else
            {
                dirObj = ParserUtility.GetNoun(sentence);
            }

            if (dirObj == null)
            {
                // No selectable dirObj rules
                explicitDO = false;

                // When no noun was typed, the fallback order is every inferred interaction for an
                // All determiner, then the first interacting object, then the cached subjects. If
                // all of these are empty, the part continues with no object and may later borrow
                // one from another part.
                if (sentence.determiner != null && sentence.determiner.determinerType == DeterminerType.All)
                {
                    sentence.SetDirectObjects(InferredInteractions.ToArray());
                }
                else if (interactingObjects.Count > 0)
                {
                    sentence.SetDirectObjects(interactingObjects[0]);
                }
                else if (cachedSubjects.Count > 0)
                {
                    Debug.Log(cachedSubjects.Count);
                    sentence.SetDirectObjects(cachedSubjects.ToArray());
                }
            }
            else
            {
                explicitDO = true;
                // Explicit dirObj rules

                if (interactingObjects.Count > 0)
                {
                    foreach (InteractiveObject io in interactingObjects)
                    {
                        if (io.CheckName(dirObj.word))
                        {
                            if (sentence.doAdjectives.Count > 0)
                            {
                                for (int i = 0; i < sentence.doAdjectives.Count; i++)
                                {
                                    if (io.CheckAdjectives(sentence.doAdjectives[i].word))
                                    {
                                        sentence.SetDirectObjects(new InteractiveObject[] { io });
                                        CompleteDirectObject(sentence);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                sentence.SetDirectObjects(new InteractiveObject[] { io });
                                CompleteDirectObject(sentence);
                                return;
                            }
                        }
                    }
                }

                if (sentence.DirectObject != null)
                {
                    CompleteDirectObject(sentence);
                    return;
                }

                // A global object matches when any of its names, lowercased, equals the typed
                // noun. The Find result is tested as a truth value before FindAll collects every
                // match.
                if (GlobalInteractions.Find((obj) => { return obj.names.ConvertAll<string>((d) => { return d.ToLower(); }).Contains(dirObj.word); }))
                {
                    List<InteractiveObject> items = GlobalInteractions.FindAll((obj) => { return obj.names.ConvertAll<string>((d) => { return d.ToLower(); }).Contains(dirObj.word); });

                    if (items.Count == 1 && sentence.doAdjectives.Count == 0)
                    {
                        sentence.SetDirectObjects(new InteractiveObject[] { items[0] });
                        CompleteDirectObject(sentence);
                        return;
                    }
                    else if (items.Count > 1 && sentence.doAdjectives.Count == 0)
                    {
                        string message = "Which " + dirObj.word + " would you like to " + cachedVerb.word + "?\n";
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (i == items.Count - 1)
                            {
                                message += " or " + items[i].Name + "?";
                            }
                            else
                            {
                                message += items[i].Name + ",";
                            }
                        }
                        OutputResult(message);
                        sentencesValidated = false;
                        cachedSubjects = new List<InteractiveObject>(items);
                        adjectiveOnly = true;
                        StopParser();
                        return;
                    }
                    else
                    {
                        // Reached only when adjectives were given. An object is chosen only if it
                        // has every adjective: the inner loop breaks at the first miss, and the
                        // first object that passes wins. For "rusty iron key", an object with only
                        // "iron" is skipped.
                        for (int i = 0; i < items.Count; i++)
                        {
                            for (int j = 0; j < sentence.doAdjectives.Count; j++)
                            {
                                if (!items[i].CheckAdjectives(sentence.doAdjectives[j].word))
                                {
                                    break;
                                }
                                else if (j == sentence.doAdjectives.Count - 1)
                                {
                                    sentence.SetDirectObjects(new InteractiveObject[] { items[i] });
                                    CompleteDirectObject(sentence);
                                    return;
                                }
                            }
                        }
                    }
                }

                if (sentence.DirectObject != null)
                {
                    CompleteDirectObject(sentence);
                    return;
                }

                if (Inventory.FindItem(dirObj.word) == null)
                {
                    if (debug)
                    {
                        Debug.Log("Direct object not found.");
                    }

                    OutputResult("I don't see a " + dirObj.word + " around here!");

                    StopParser();
                    return;
                }
                else
                {
                    // items, IO
                    List<Item> items = Inventory.FindItems(dirObj.word);

                    if (items.Count == 1 && sentence.doAdjectives.Count == 0)
                    {
                        sentence.SetDirectObjects(new InteractiveObject[] { items[0] });
                        CompleteDirectObject(sentence);
                        return;
                    }
                    else
                    {
                        // This is the same question as for global objects, except the Item list is
                        // copied into an InteractiveObject list to become the cached subjects.
                        if (items.Count > 1 && sentence.doAdjectives.Count == 0)
                        {
                            string message = "Which " + dirObj.word + " would you like to " + cachedVerb.word + "?\n";
                            for (int i = 0; i < items.Count; i++)
                            {
                                if (i == items.Count - 1)
                                {
                                    message += " or " + items[i].Name + "?";
                                }
                                else
                                {
                                    message += items[i].Name + ",";
                                }
                            }
                            OutputResult(message);
                            adjectiveOnly = true;
                            List<InteractiveObject> castItems = new List<InteractiveObject>();
                            foreach (Item item in items)
                            {
                                castItems.Add(item);
                            }
                            cachedSubjects = new List<InteractiveObject>(castItems);
                            StopParser();
                            return;
                        }
                        else
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                for (int j = 0; j < sentence.doAdjectives.Count; j++)
                                {
                                    if (!items[i].CheckAdjectives(sentence.doAdjectives[j].word))
                                    {
                                        break;
                                    }
                                    else if (j == sentence.doAdjectives.Count - 1)
                                    {
                                        sentence.SetDirectObjects(new InteractiveObject[] { items[i] });
                                        CompleteDirectObject(sentence);
                                        return;
                                    }
                                }
                            }

                            if (sentence.DirectObject == null && cachedSubjects.Count > 0)
                            {
                                if (sentence.doAdjectives.Count > 0)
                                {
                                    for (int i = 0; i < sentence.doAdjectives.Count; i++)
                                    {
                                        if (!cachedSubjects[0].CheckAdjectives(sentence.doAdjectives[i].word))
                                        {
                                            if (debug)
                                            {
                                                Debug.Log("Direct object with those adjectives not found.");
                                            }

                                            OutputResult("I don't see a " + sentence.doAdjectives[i].word + " " + dirObj.word + " around here!");

                                            StopParser();
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    sentence.SetDirectObjects(cachedSubjects.ToArray());
                                }
                            }
                        }
                    }
                }
            }

            // Paths that set nothing still reach this call, so a part may finish with no direct
            // object. SetMultipleSentences then fills it from another part or asks the player.
            CompleteDirectObject(sentence);
        }

        private static void CompleteDirectObject(Sentence sentence)
        {
            if (debug)
            {
                string objectNames = string.Empty;
                foreach (InteractiveObject io in sentence.directObjects)
                {
                    objectNames += io.names[0] + "\n";
                }
                Debug.Log("Direct Objects have been set to " + (sentence.DirectObject == null ? "NULL" : objectNames));
            }

            // The chosen object becomes the only cached subject, so a later sentence with no noun
            // refers back to it when no interacting object is registered. Clearing adjectiveOnly
            // closes any direct-object question before indirect-object parsing; otherwise the
            // sentence would again be read as an adjective-only reply.
            if (sentence.DirectObject != null)
            {
                cachedSubjects = new List<InteractiveObject>(1) { sentence.DirectObject };
            }

            adjectiveOnly = false;
            SetIOAdjectives(sentence);
        }

        private static void SetIOAdjectives(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting Indirect Object adjectives.");
            }

            int prepCount = 0;

            TQWord firstPrep = sentence.sentence.Find((word) => { return word.wordType.Contains(WordType.Preposition); });

            // This finds the same split as SetDOAdjectives, except that without a preposition the
            // first noun, which is the direct object, marks it. With no noun at all, prepCount
            // equals the word count and the indirect range is empty.
            if (firstPrep != null)
            {
                for (int i = 0; i < sentence.sentence.Count; i++)
                {
                    if (sentence.sentence[i].wordType.Contains(WordType.Preposition))
                    {
                        firstPrep = sentence.sentence[i];
                        break;
                    }
                    prepCount += 1;
                }
            }
            else
            {
                for (int i = 0; i < sentence.sentence.Count; i++)
                {
                    if (sentence.sentence[i].wordType.Contains(WordType.Noun))
                    {
                        firstPrep = sentence.sentence[i];
                        break;
                    }

                    prepCount += 1;
                }
            }

            int first = 0;
            int last = 0;

            // The indirect object lies on the side opposite the direct object. For None and After
            // it runs from the split to the end; for Before it is the words before the split. For
            // "unlock red door with old key" with "with" of type After, the scan covers with, old
            // and key and finds old.
            if (firstPrep != null)
            {
                switch (firstPrep.prepType)
                {
                    case PrepositionType.None:
                        first = prepCount;
                        last = sentence.sentence.Count;
                        break;
                    case PrepositionType.After:
                        first = prepCount;
                        last = sentence.sentence.Count;
                        break;
                    case PrepositionType.Before:
                        first = 0;
                        last = prepCount;
                        break;
                }
            }
            else
            {
                first = prepCount;
                last = sentence.sentence.Count;
            }

            // An answer for the indirect object names nothing else, so the whole reply is scanned.
            if (indirectObjectOnly)
            {
                first = 0;
                last = sentence.sentence.Count;
            }

            // Unlike the direct-object scan, Contains is used here, so words that are adjectives
            // among other types also count.
            if (!indirectObjectOnly)
            {
                for (int i = first; i < last; i++)
                {
                    if (sentence.direction != sentence.sentence[i] && sentence.sentence[i].wordType.Contains(WordType.Adjective))
                    {
                        if (i != sentence.sentence.Count - 1)
                        {
                            if (!sentence.sentence[i + 1].wordType.Contains(WordType.Noun) && !sentence.sentence[i + 1].wordType.Contains(WordType.Adjective) && !adjectiveOnly && !sentence.isConversation)
                            {
                                OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                                StopParser();
                                return;
                            }
                            else
                            {
                                sentence.ioAdjectives.Add(sentence.sentence[i]);
                            }
                        }
                        else
                        {
                            if (!adjectiveOnly && !sentence.isConversation)
                            {
                                OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                                StopParser();
                                return;
                            }
                            else
                            {
                                sentence.ioAdjectives.Add(sentence.sentence[i]);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < sentence.sentence.Count; i++)
                {
                    if (sentence.direction != sentence.sentence[i] && sentence.sentence[i].wordType.Contains(WordType.Adjective))
                    {
                        if (i != sentence.sentence.Count - 1)
                        {
                            if (!sentence.sentence[i + 1].wordType.Contains(WordType.Noun) && !sentence.sentence[i + 1].wordType.Contains(WordType.Adjective) && !adjectiveOnly && !sentence.isConversation)
                            {
                                OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                                StopParser();
                                return;
                            }
                            else
                            {
                                sentence.ioAdjectives.Add(sentence.sentence[i]);
                            }
                        }
                        else
                        {
                            if (!adjectiveOnly && !sentence.isConversation)
                            {
                                OutputResult("You used '" + sentence.sentence[i].word + "' in a way I don't understand.");
                                StopParser();
                                return;
                            }
                            else
                            {
                                sentence.ioAdjectives.Add(sentence.sentence[i]);
                            }
                        }
                    }
                }
            }

            SetIndirectObject(sentence);
        }

        private static void SetIndirectObject(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Setting Indirect Object.");
            }

            // When answering an indirect-object question, each cached indirect candidate that has
            // any of the adjectives is kept. A candidate equal to the current direct object is
            // kept only when explicitDO is true.
            if (adjectiveOnly)
            {
                if (debug)
                {
                    Debug.Log("Setting Indirect Object based on Adjectives.");
                }

                List<InteractiveObject> newSubjects = new List<InteractiveObject>();

                foreach (InteractiveObject ai in cachedIndirectObjects)
                {
                    for (int i = 0; i < sentence.ioAdjectives.Count; i++)
                    {
                        if (ai.CheckAdjectives(sentence.ioAdjectives[i].word))
                        {
                            if ((sentence.DirectObject == ai && explicitDO) || sentence.DirectObject != ai)
                            {
                                newSubjects.Add(ai);
                                break;
                            }
                        }
                    }
                }

                if (newSubjects.Count == 1 || newSubjects.Count == cachedIndirectObjects.Count)
                {
                    // When the counts are equal but there are no candidates, the sentence goes on
                    // without an indirect object.
                    sentence.indirectObject = newSubjects.FirstOrDefault();
                    CompleteIndirectObject(sentence);
                    return;
                }
                else
                {
                    // The question is repeated with both flags set, so the next reply is again
                    // read as adjectives for the indirect object.
                    string message = "Which ";

                    for (int i = 0; i < sentence.ioAdjectives.Count; i++)
                    {
                        if (i == sentence.ioAdjectives.Count - 1)
                        {
                            message += sentence.ioAdjectives[i].word + " ";
                        }
                        else
                        {
                            message += sentence.ioAdjectives[i].word + ", ";
                        }
                    }

                    message += ParserUtility.GetSharedName(newSubjects).ToLower() + " would you like to " + cachedVerb.word + "?\n";

                    for (int i = 0; i < newSubjects.Count; i++)
                    {
                        if (i == newSubjects.Count - 1)
                        {
                            message += " or " + newSubjects[i].Name + "?";
                        }
                        else
                        {
                            message += newSubjects[i].Name + ",";
                        }
                    }

                    OutputResult(message);
                    cachedIndirectObjects = new List<InteractiveObject>(newSubjects);
                    indirectObjectOnly = true;
                    adjectiveOnly = true;
                    StopParser();
                    return;
                }
            }

            // The direct object takes the first noun found, but the indirect object takes the last
            // noun in its range because these loops do not break. With a Before preposition the
            // range is the words before it; otherwise it runs from the preposition onward.
            TQWord prep = sentence.sentence.Find((word) => { return word.wordType.Contains(WordType.Preposition); });

            if (prep != null)
            {
                int prepCount = 0;

                for (int i = 0; i < sentence.sentence.Count; i++)
                {
                    if (sentence.sentence[i].wordType.Contains(WordType.Preposition))
                    {
                        prep = sentence.sentence[i];
                        break;
                    }
                    prepCount += 1;
                }

                if (prep.prepType == PrepositionType.Before)
                {
                    for (int i = 0; i < prepCount; i++)
                    {
                        if (sentence.sentence[i].wordType.Contains(WordType.Noun))
                        {
                            indirObj = sentence.sentence[i];
                        }
                    }
                }
                else
                {
                    for (int i = prepCount; i < sentence.sentence.Count; i++)
                    {
                        if (sentence.sentence[i].wordType.Contains(WordType.Noun))
                        {
                            indirObj = sentence.sentence[i];
                        }
                    }
                }
            }
            else
            {
                // Without a preposition, an indirect-object answer takes the last noun of the
                // reply. Otherwise GetNoun is called with the direct object's word and object
                // passed in.
                if (indirectObjectOnly)
                {
                    for (int i = 0; i < sentence.sentence.Count; i++)
                    {
                        if (sentence.sentence[i].wordType.Contains(WordType.Noun))
                        {
                            indirObj = sentence.sentence[i];
                        }
                    }
                }
                else if (sentence.sentence.Count > 0)
                {
                    indirObj = ParserUtility.GetNoun(sentence, dirObj, true, sentence.DirectObject);
                }
            }

            if (debug)
            {
                Debug.Log("IO Word has been set to " + (indirObj == null ? "NULL" : indirObj.word));
            }

            // The search order matches the direct object: nearby objects first (any adjective is
            // enough), then global objects, then the inventory (all adjectives needed). The direct
            // object is taken as the indirect object only when it was named. When it is excluded,
            // parsing still completes with no indirect object.
            if (indirObj != null)
            {
                if (interactingObjects.Count > 0)
                {
                    foreach (InteractiveObject io in interactingObjects)
                    {
                        if (io.CheckName(indirObj.word))
                        {
                            if (sentence.ioAdjectives.Count > 0)
                            {
                                for (int i = 0; i < sentence.ioAdjectives.Count; i++)
                                {
                                    if (io.CheckAdjectives(sentence.ioAdjectives[i].word))
                                    {
                                        if ((sentence.DirectObject == io && explicitDO) || sentence.DirectObject != io)
                                        {
                                            sentence.indirectObject = io;
                                        }
                                        CompleteIndirectObject(sentence);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                if ((sentence.DirectObject == io && explicitDO) || sentence.DirectObject != io)
                                {
                                    sentence.indirectObject = io;
                                }

                                CompleteIndirectObject(sentence);
                                return;
                            }
                        }
                    }
                }

                if (sentence.indirectObject != null)
                {
                    CompleteIndirectObject(sentence);
                    return;
                }

                if (GlobalInteractions.Find((obj) => { return obj.names.ConvertAll<string>((d) => { return d.ToLower(); }).Contains(indirObj.word); }))
                {
                    List<InteractiveObject> items = GlobalInteractions.FindAll((obj) => { return obj.names.ConvertAll<string>((d) => { return d.ToLower(); }).Contains(indirObj.word); });

                    if (items.Count == 1 && sentence.ioAdjectives.Count == 0)
                    {
                        if ((sentence.DirectObject == items[0] && explicitDO) || sentence.DirectObject != items[0])
                        {
                            sentence.indirectObject = items[0];
                        }
                        CompleteIndirectObject(sentence);
                        return;
                    }
                    else if (items.Count > 1 && sentence.ioAdjectives.Count == 0)
                    {
                        string message = "Which " + indirObj.word + " would you like to " + cachedVerb.word + "?\n";
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (i == items.Count - 1)
                            {
                                message += " or " + items[i].Name + "?";
                            }
                            else
                            {
                                message += items[i].Name + ",";
                            }
                        }
                        OutputResult(message);
                        cachedIndirectObjects = new List<InteractiveObject>(items);
                        indirectObjectOnly = true;
                        adjectiveOnly = true;
                        StopParser();
                        return;
                    }
                    else
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            for (int j = 0; j < sentence.ioAdjectives.Count; j++)
                            {
                                if (!items[i].CheckAdjectives(sentence.ioAdjectives[j].word))
                                {
                                    break;
                                }
                                else if (j == sentence.ioAdjectives.Count - 1)
                                {
                                    if ((sentence.DirectObject == items[i] && explicitDO) || sentence.DirectObject != items[i])
                                    {
                                        sentence.indirectObject = items[i];
                                    }
                                    CompleteIndirectObject(sentence);
                                    return;
                                }
                            }
                        }
                    }
                }

                if (sentence.indirectObject != null)
                {
                    CompleteIndirectObject(sentence);
                    return;
                }

                // Conversations skip the not-found error, so speaking about something absent still
                // finishes parsing. Here FindItems receives true as a second argument, unlike in
                // the direct-object search.
                if (!Inventory.FindItem(indirObj.word) && !sentence.isConversation)
                {
                    if (debug)
                    {
                        Debug.Log("Indirect Object not found.");
                    }

                    OutputResult("I don't see a " + indirObj.word + " around here!");

                    StopParser();
                    return;
                }
                else
                {
                    List<Item> items = Inventory.FindItems(indirObj.word, true);
                    // A single item without adjectives is taken unless it equals a direct object
                    // that was not named. In that case the loop ends with no indirect object set.
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items.Count <= 1 && sentence.ioAdjectives.Count == 0)
                        {
                            if ((sentence.DirectObject == items[i] && explicitDO) || sentence.DirectObject != items[i])
                            {
                                sentence.indirectObject = items[i];
                                break;
                            }
                        }
                        else
                        {
                            if (items.Count > 1 && sentence.ioAdjectives.Count == 0)
                            {
                                // With a typed direct noun "door" and the cached verb "unlock",
                                // this gives "Which key would you like to unlock the door with?".
                                // With no typed noun, it uses the single direct object's Name, or
                                // "those" when there are several.
                                string message = "Which " + indirObj.word + " would you like to " + cachedVerb.word + (dirObj != null ? " the " + dirObj.word : (sentence.directObjects.Count == 1 ? " the " + sentence.directObjects[0].Name : " those")) + " with?\n";
                                for (int j = 0; j < items.Count; j++)
                                {
                                    if (j == items.Count - 1)
                                    {
                                        message += " or " + items[j].Name + "?";
                                    }
                                    else
                                    {
                                        message += items[j].Name + ",";
                                    }
                                }
                                OutputResult(message);
                                indirectObjectOnly = true;
                                adjectiveOnly = true;
                                List<InteractiveObject> castItems = new List<InteractiveObject>();
                                foreach (Item item in items)
                                {
                                    castItems.Add(item);
                                }
                                cachedIndirectObjects = new List<InteractiveObject>(castItems);
                                StopParser();
                                return;
                            }
                            else
                            {
                                // Adjectives are compared against the item's own adjectives list,
                                // lowercased, and all of them must match. The first miss moves on
                                // to the next item.
                                for (int j = 0; j < sentence.ioAdjectives.Count; j++)
                                {
                                    if (!items[i].adjectives.ConvertAll<string>((w) => { return w.ToLower(); }).Contains(sentence.ioAdjectives[j].word))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (j == sentence.ioAdjectives.Count - 1)
                                        {
                                            if ((sentence.DirectObject == items[i] && explicitDO) || sentence.DirectObject != items[i])
                                            {
                                                sentence.indirectObject = items[i];
                                            }
                                            CompleteIndirectObject(sentence);
                                            return;
                                        }
                                    }
                                }

                                if (sentence.indirectObject != null)
                                {
                                    break;
                                }
                                else if (i == items.Count - 1 && sentence.indirectObject == null)
                                {
                                    if (debug)
                                    {
                                        Debug.Log("Indirect object with those adjectives not found in inventory.");
                                    }

                                    string adjectives = string.Empty;

                                    for (int x = 0; x < sentence.ioAdjectives.Count; x++)
                                    {
                                        if (x != sentence.ioAdjectives.Count - 1)
                                        {
                                            adjectives += sentence.ioAdjectives[x].word + ", ";
                                        }
                                        else
                                        {
                                            adjectives += sentence.ioAdjectives[x].word + " ";
                                        }
                                    }

                                    OutputResult("I don't see a " + adjectives + indirObj.word + " around here!");

                                    StopParser();
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Finding no noun for the indirect object is not an error; the part finishes without
            // one.
            CompleteIndirectObject(sentence);
        }

        private static void CompleteIndirectObject(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Indirect Object has been set to " + (sentence.indirectObject == null ? "NULL" : sentence.indirectObject.name));
            }

            FinishParsing(sentence);
        }

        private static void FinishParsing(Sentence sentence)
        {
            if (debug)
            {
                Debug.Log("Finished parsing!\nVerb: " + (sentence.verb != null ? sentence.verb.word : "NULL") + "\nDO: " + (sentence.directObjects.Count > 0 ? sentence.directObjects[0].names[0] : "NULL") + "\nIO: " + (sentence.indirectObject != null ? sentence.indirectObject.names[0] : "NULL") + "\nDirection: " + (sentence.direction != null ? sentence.direction.word : "NULL") + "\nDeterminer: " + (sentence.determiner != null ? sentence.determiner.word : "NULL") + "\nQuantity: " + sentence.quantity);
            }

            // The finished part is queued, then the per-part nouns and explicitDO are cleared
            // while the cached state is kept. The next part of the same input starts clean but can
            // still use the cached verb and subjects.
            outputSentences.Add(sentence);
            ResetParser();
        }

        private static List<InteractiveObject> GetInferredObjects(bool fromInventory = false)
        {
            // With fromInventory true, lists the inventory objects not flagged ignoreInGroups;
            // otherwise it returns the same set as InferredInteractions. A new list is built on
            // every call.
            List<InteractiveObject> objects = new List<InteractiveObject>();

            if (fromInventory)
            {
                foreach (InteractiveObject io in Inventory.inventory)
                {
                    if (!io.ignoreInGroups)
                    {
                        objects.Add(io);
                    }
                }
            }
            else
            {
                objects = interactingObjects.Where((d) => { return !d.ignoreInGroups; }).ToList();
            }

            return objects;
        }
    }
}
