/*
 * A lever switch that cannot be used until a required item has been combined into it. Combining
 * removes the item from the inventory and sets the session flag named by combinedId. It then
 * raises the Combine success event and calls RefreshSwitch. RefreshSwitch reads that flag to
 * choose between the uncombined and combined text assets and to turn the difficulty-filtered parts
 * on or off. It then reloads the object from the chosen JSON, and FromJson rereads combinedId from
 * that JSON. While the flag is false, hit, move and select get a fixed refusal instead of reaching
 * the lever logic.
 */
using FendaTo.Common;
using System;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class CombinableSwitch : LeverSwitch, ICombinable
    {
        [Tooltip("Info for when the switch has not been combined yet.")]
        public TextAsset uncombinedText;
        [Tooltip("Info for when the switch had ben properly combined.")]
        public TextAsset combinedText;
        /// <summary>
        /// Its name is the session key that DoVerb and RefreshSwitch read, and that CombineWithItem
        /// sets to true.
        /// </summary>
        public DataId combinedId = DataId.None;
        [Serializable]
        public class ActiveSwitchPart
        {
            public GameObject part;
            /// <summary>
            /// None makes the part follow the combined flag at every difficulty.
            /// </summary>
            public GameDifficulty difficulty = GameDifficulty.None;
        }
        [Tooltip("GameObjects that are active once the switch has been properly combined.")]
        public ActiveSwitchPart[] activeParts = new ActiveSwitchPart[0];

        #region Interaction Methods

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter, bool showName)
        {
            string msg = string.Empty;
            switch (verb.verb)
            {
                case VerbType.Combine:
                    // CombineWithItem runs for any item and prints its own refusal when the
                    // Combine verb does not require that item. In that case the sentence then also
                    // goes to the base handling.
                    if (sentence.indirectObject != null && sentence.indirectObject is Item)
                    {
                        CombineWithItem((sentence.indirectObject as Item));
                        if (verb.RequiresItem(sentence.indirectObject.Id))
                        {
                            RequiredItemInfo reqInfo = verb.GetRequiredItemInfo(sentence.indirectObject.Id);
                            msg = verb.GetRequiredItemInfo(sentence.indirectObject.Id).output;

                            // A required-item entry with dataId None sets no extra flag.
                            if (reqInfo.dataId != DataId.None)
                                Session.SetBool(reqInfo.dataId.name, true);
                            break;
                        }
                    }
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                    return;

                case VerbType.Hit:
                case VerbType.Move:
                case VerbType.Select:
                    // Without the combined flag, hitting, moving and selecting only print the
                    // "missing something" message.
                    if (!Session.GetBool(combinedId.name, false))
                    {
                        msg = "The OBJECTNAME seems to be missing something. It cannot be used like this.";
                        break;
                    }
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                    return;

                default:
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                    return;
            }

            // An empty message falls back to the verb's output. Example: Name "lever" with
            // showName true prints "lever: The lever seems to be missing something...".
            msg = (!string.IsNullOrEmpty(msg)) ? msg : verb.Output;
            msg = (showName) ? Name + ": " + msg : msg;
            Parser.OutputResult(msg.Replace("OBJECTNAME", Name), spaceAfter);

            Parser.ResetParser(false);

            // Only a combine succeeds here, and CombineWithItem has raised its success event.
            if (spaceAfter && verb.destroyAfter && verb.verb == VerbType.Combine)
            {
                Destroy(gameObject);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Combine the switch with the specified Item.
        /// </summary>
        /// <param name="item"> The Item to combine with the Switch. </param>
        public void CombineWithItem(Item item)
        {
            // Without a Combine verb on this object, every item gets the refusal text.
            Verb verb = GetVerb(VerbType.Combine);
            if (verb != null && verb.RequiresItem(item.ItemId))
            {
                Global.Get<Inventory>().RemoveItemFromInventory(item, true);
                // The flag must be set before RefreshSwitch, because RefreshSwitch reads it to
                // pick the text asset and the visible parts.
                Session.SetBool(combinedId.name, true);
                // The Combine success event is raised here.
                OnVerbSuccess(this, GetVerb(VerbType.Combine));
                RefreshSwitch();
            }
            else
            {
                Parser.OutputResult(string.Format("The {0} will not fit in the {1}", item.Name, Name), true);
            }
        }

        public void RefreshSwitch()
        {
            // Rebuilds the switch from the combined flag, so calling it repeatedly with the same
            // flag gives the same result.
            bool combined = Session.GetBool(combinedId.name, false);
            objectInfoJson = (combined) ? combinedText : uncombinedText;

            foreach (var part in activeParts)
            {
                // Example: with Session.Difficulty Sierra, parts marked Sierra or None follow the
                // flag, and parts marked with any other difficulty stay hidden.
                if (part.difficulty == Session.Difficulty || part.difficulty == GameDifficulty.None)
                {
                    part.part.SetActive(combined);
                }
                else
                {
                    part.part.SetActive(false);
                }
            }

            // Reloading reassigns combinedId from the chosen asset's COMBINED_ID value.
            FromJson(JsonParser.Parse(objectInfoJson.text));
        }
        #endregion

        #region Overrides

        public override void ResetObject()
        {
            base.ResetObject();
            combinedId = DataId.None;
        }

        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            var _switch = json.GetObject("Switch (Combinable)");
            // Indexing [0] requires at least one registered DataId collection.
            var dataIdCollection = CollectionManager.GetCollections<DataId>()[0];
            combinedId = dataIdCollection.Find(_switch.GetStringValue("COMBINED_ID"));
        }

        void Start()
        {
        }

        #endregion
    }
}
