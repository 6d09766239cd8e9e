/*
 * Handles lock, unlock, open, close, enter and exit for a door. Lock state is kept in fields, and
 * open state is read from an animator parameter. CheckVerb screens first: on Sierra difficulty a
 * wrong consumable key breaks, and "open with" a key the Unlock verb accepts becomes an Unlock
 * pass followed by a plain Open. DoVerb picks each verb's message, consumes keys and their
 * required-item entries, loads another scene when targetLevel is set, and plays clips. A shared
 * tail then applies word-specific output, prints, resets the parser and raises the success event.
 * Open and Close play clips and raise the event without going through the parser, and FromJson
 * fills the fields from the "Door" section.
 */
using FendaTo.Common;
using System;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest
{
    [AddComponentMenu("Text Quest/Interactions/Door")]
    public class Door : InteractiveObject
    {
        public AudioClip openClip;
        public AudioClip closeClip;
        public Transform audioPoint;
        /// <summary>
        /// Loaded from LOCKED, and cleared by the unlock paths in DoVerb.
        /// </summary>
        public bool locked;
        /// <summary>
        /// Applies only when the Unlock verb has no required items left. False unlocks freely, and
        /// true prints noKeyOutput.
        /// </summary>
        public bool needsKey;
        public LevelId targetLevel;
        public SpawnPointId targetSpawnPoint;
        public DataId dataId = DataId.None;
        public DataId lockedId = DataId.None;
        public string noKeyOutput = "It doesn't look like a key will fit anywhere.";

        const string NO_KEY_OUTPUT = "NO_KEY_OUTPUT";

        #region Fields and Properties

        /// <summary>
        /// Open state is read from the animator through the animation module; this class never
        /// writes it.
        /// </summary>
        public bool IsOpen { get { return AnimModule.GetBool("IsOpen"); } }
        /// <summary>
        /// The module is looked up again on each access.
        /// </summary>
        Common.AnimationModule AnimModule { get { return GetModule<Common.AnimationModule>(); } }
        #endregion

        #region Interaction Methods

        protected override void CheckVerb(Sentence sentence, Verb verb, bool spaceAfter, bool showName)
        {
            // Example: on Sierra, using a consumable the verb does not require removes it and
            // prints the "breaks" message. The success event is raised although nothing opens.
            if (Session.Difficulty == GameDifficulty.Sierra && sentence.indirectObject != null && sentence.indirectObject is Item)
            {
                Item key = sentence.indirectObject as Item;
                if (key.itemType == ItemType.Consumable && !verb.RequiresItem(key.ItemId))
                {
                    CachedInventory.RemoveItemFromInventory(CachedInventory.FindItem(key.itemId), true);
                    string output = "The KEYNAME breaks. A sense of dread comes over you.";
                    output = (showName) ? Name + ": " + output : output;
                    output = output.Replace("KEYNAME", key.Name);
                    Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);
                    Parser.ResetParser(false);
                    OnVerbSuccess(this, verb);
                    if (spaceAfter && verb.destroyAfter)
                    {
                        Destroy(gameObject);
                    }
                    return;
                }
            }
            if (verb.verb == VerbType.Open && sentence.indirectObject != null)
            {
                // Requires an Unlock verb on the door. The Unlock pass uses spaceAfter false and
                // no name prefix, so it cannot destroy the door, and its text runs straight into
                // the Open text.
                if (GetVerb(VerbType.Unlock).RequiresItem(sentence.indirectObject.Id))
                {
                    CheckVerb(sentence, GetVerb(VerbType.Unlock), false, false);
                    // Dropping the item lets the Open pass take the plain route instead of
                    // consuming the key a second time.
                    sentence.indirectObject = null;
                    CheckVerb(sentence, GetVerb(VerbType.Open), spaceAfter, showName);
                }
                else
                {
                    base.CheckVerb(sentence, verb, spaceAfter, showName);
                }
            }
            else
            {
                base.CheckVerb(sentence, verb, spaceAfter, showName);
            }
        }

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false)
        {
            var output = string.Empty;
            switch (verb.verb)
            {

                case VerbType.Unlock:
                    // The checks run in order: already unlocked, then items required, then
                    // unlocking without a key, then noKeyOutput.
                    if (!locked)
                    {
                        output = "The OBJECTNAME is already unlocked.";
                    }
                    else if (verb.requireItems.Count > 0)
                    {
                        if (sentence.indirectObject == null)
                        {
                            Parser.OutputResult("What would you like to unlock the door with?", true);
                            Parser.StopParser(false);
                            StartCoroutine(SetParserInfo(this, sentence.verb, true));
                            // Returns early, so no output or success event happens until the
                            // player names an item.
                            return;
                        }
                        else
                        {
                            output = verb.Output;
                            locked = false;

                            // Inventory Interaction
                            var key = sentence.indirectObject.GetComponent<Item>();
                            if (key != null)
                            {
                                var reqItem = verb.requireItems.FirstOrDefault(ri => ri.item == key.ItemId);
                                // Removing the matched entry shrinks the list. Once it is empty,
                                // later unlocks fall through to the needsKey branch.
                                verb.requireItems.Remove(reqItem);
                                // Only consumable keys leave the inventory; other keys are kept.
                                if (key.itemType == ItemType.Consumable)
                                {
                                    CachedInventory.RemoveItemFromInventory(CachedInventory.FindItem(key.itemId), true);
                                }
                            }
                        }
                    }
                    else if (!needsKey)
                    {
                        output = verb.Output;
                        locked = false;
                    }
                    else
                    {
                        output = noKeyOutput;
                    }
                    break;

                case VerbType.Lock:
                    if (locked)
                    {
                        output = "The OBJECTNAME is already locked.";
                    }
                    else
                    {
                        output = verb.Output;
                    }
                    break;
                
                case VerbType.Open:
                case VerbType.Enter:
                    if (locked)
                    {
                        // Without an item, this only reports the lock and stops the parser.
                        if (sentence.indirectObject == null)
                        {
                            output = "The OBJECTNAME is locked.";
                            Parser.StopParser(false);
                        }
                        else if (verb.requireItems.Count > 0)
                        {
                            output = verb.Output;
                            locked = false;

                            // Inventory Interaction
                            var key = sentence.indirectObject.GetComponent<Item>();
                            if (key != null)
                            {
                                var reqItem = verb.requireItems.FirstOrDefault(ri => ri.item == key.ItemId);
                                verb.requireItems.Remove(reqItem);
                                if (key.itemType == ItemType.Consumable)
                                {
                                    CachedInventory.RemoveItemFromInventory(CachedInventory.FindItem(key.itemId), true);
                                }
                            }

                            // Jumps back into this case with locked now false, so the scene-load
                            // or open branch runs and its output replaces the unlock text.
                            goto case VerbType.Open;
                        }
                        break;
                    }
                    else if (targetLevel != LevelId.None)
                    {
                        TextQuestSceneLoader.LoadScene(targetLevel, targetSpawnPoint, true);
                        output = verb.Output;
                    }
                    else if (IsOpen)
                    {
                        output = "The OBJECTNAME is already open.";
                        Parser.StopParser(false);
                    }
                    else
                    {
                        output = verb.Output;
                        if (openClip)
                        {
                            // Without an audio point, the sound plays at the door's own transform.
                            SoundManager.PlaySound(openClip, audioPoint ? audioPoint : transform);
                        }
                    }
                    break;

                case VerbType.Close:
                case VerbType.Exit:
                    // Close and Exit check only the animator's open state; lock state is not
                    // consulted.
                    if (!IsOpen)
                    {
                        output = "The OBJECTNAME is already closed.";
                        Parser.StopParser(false);
                    }
                    else
                    {
                        output = verb.Output;
                        if (closeClip)
                        {
                            SoundManager.PlaySound(closeClip, audioPoint ? audioPoint : transform);
                        }
                    }
                    break;

                default:
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                    return;
            }

            // With no word checks, an empty output takes the verb's output. Otherwise the first
            // case-insensitive match between a check word and the typed verb replaces the output,
            // even a branch message such as "already open". Example: a check for "slam" wins when
            // the player types "slam door".
            if (verb.wordChecks.Count == 0)
            {
                if (output == string.Empty) output = verb.Output;
            }
            else
            {
                foreach (var wordCheck in verb.wordChecks)
                {
                    if (wordCheck.word.ToLower() == sentence.verb.word.ToLower())
                    {
                        output = wordCheck.output;
                        break;
                    }
                }
            }

            // Covers a word-check match whose output is empty.
            output = string.IsNullOrEmpty(output) ? verb.Output : output;
            output = (showName) ? Name + ": " + output : output;
            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);

            Parser.ResetParser(false);
            // Raised for every case handled above, including the "already locked" and "already
            // closed" replies.
            OnVerbSuccess(this, verb);

            // The Unlock pass from CheckVerb passes spaceAfter false, so it never reaches this
            // destroy.
            if (spaceAfter && verb.destroyAfter)
            {
                Destroy(gameObject);
            }
        }
        #endregion

        #region Public Methods

        public void Open()
        {
            if (openClip)
            {
                SoundManager.PlaySound(openClip, audioPoint ? audioPoint : transform);
            }

            var verb = GetVerb(VerbType.Open);
            // A null or None outputId skips updating the verb's output data.
            if (verb.outputId != null && verb.outputId != DataId.None)
            {
                verb.UpdateOutputData();
            }

            OnVerbSuccess(this, verb);
        }

        public void Close()
        {
            if (closeClip)
            {
                SoundManager.PlaySound(closeClip, audioPoint ? audioPoint : transform);
            }

            var verb = GetVerb(VerbType.Close);
            if (verb.outputId != null && verb.outputId != DataId.None)
            {
                verb.UpdateOutputData();
            }

            OnVerbSuccess(this, verb);
        }
        #endregion

        public override void ResetObject()
        {
            base.ResetObject();

            locked = false;
            needsKey = false;
            dataId = DataId.None;
            lockedId = DataId.None;
            targetLevel = LevelId.None;
            targetSpawnPoint = SpawnPointId.None;
            // This replaces the field's default text with an empty string, so the JSON's
            // NO_KEY_OUTPUT value is the one that is used.
            noKeyOutput = string.Empty;
        }

        public override void FromJson(Common.JsonObject json)
        {
            base.FromJson(json);

            var door = json.GetObject("Door");
            var dataIdString = door.GetString("DATA_ID");
            var lockedIdString = door.GetString("LOCKED_ID");

            // A DataId is looked up only when the string is non-empty and a collection exists.
            // Otherwise the id is None.
            if (!dataIdString.Value.IsNullOrEmpty() && Common.CollectionManager.GetCollections<DataId>().Count > 0)
            {
                var dataIdCollection = Common.CollectionManager.GetCollections<DataId>()[0];
                this.dataId = dataIdCollection.Find(dataIdString.Value);
            }
            else
            {
                dataId = DataId.None;
            }
            if (!lockedIdString.Value.IsNullOrEmpty() && Common.CollectionManager.GetCollections<DataId>().Count > 0)
            {
                var lockedIdCollection = Common.CollectionManager.GetCollections<DataId>()[0];
                this.lockedId = lockedIdCollection.Find(lockedIdString.Value);
            }
            else
            {
                lockedId = DataId.None;
            }

            locked = door.GetBoolValue("LOCKED");
            needsKey = door.GetBoolValue("NEEDS_KEY");

            // Target level and spawn are assigned only when present and non-empty; otherwise the
            // value left by ResetObject stays. Each string is converted to its enum with ToEnum.
            if (door.GetString("TARGET_LEVEL") != null && !door.GetStringValue("TARGET_LEVEL").IsNullOrEmpty())
            {
                targetLevel = door.GetStringValue("TARGET_LEVEL").ToEnum<LevelId>();
            }
            if (door.GetString("TARGET_SPAWN") != null && !door.GetStringValue("TARGET_SPAWN").IsNullOrEmpty())
            {
                targetSpawnPoint = door.GetStringValue("TARGET_SPAWN").ToEnum<SpawnPointId>();
            }

            noKeyOutput = door.GetStringValue(NO_KEY_OUTPUT);
        }
    }
}
