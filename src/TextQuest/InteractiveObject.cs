#region Using Statements

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Base of every object the parser can address: the words it answers to, its description and
    /// verbs, the CheckPhrase, CheckVerb and DoVerb chain that answers a sentence, and its JSON info.
    /// </summary>
    public class InteractiveObject : Actor, IJsonSerializable
    {
        #region Events

        public delegate void SuccessEvent(InteractiveObject obj, Verb verb);

        /// <summary>
        /// Raised after a verb on this object has printed its result.
        /// </summary>
        public event SuccessEvent VerbSuccess = delegate { };

        #endregion

        #region Fields

        /// <summary>
        /// Nouns the parser matches, ignoring case. The first one gives Name and the article of
        /// generic replies.
        /// </summary>
        public List<string> names = new List<string>();

        public List<string> pluralNames = new List<string>();

        public List<string> adjectives = new List<string>();

        [TextArea]
        public string description = string.Empty;

        public TextColors textColor = TextColors.Default;

        /// <summary>
        /// Left out when "all" picks the nearby objects.
        /// </summary>
        public bool ignoreInGroups = false;

        public List<Verb> verbs = new List<Verb>();

        /// <summary>
        /// Info applied on Awake, and again from a clean state by UpdateObject.
        /// </summary>
        public TextAsset objectInfoJson;

        #endregion

        #region Variables

        private bool inContainer = false;

        private Inventory cachedInventory;

        #endregion

        #region Properties

        public virtual ObjectId Id { get { return ObjectId.None; } }

        /// <summary>
        /// The first adjective and the first name, capitalised, e.g. "Rusty Key", so objects sharing
        /// a name can be told apart in the parser's "Which..." questions.
        /// </summary>
        public string Name
        {
            get
            {
                if (names.Count == 0)
                    return name;

                string noun = names[0].Capitalize();
                return adjectives.Count > 0 ? adjectives[0].Capitalize() + " " + noun : noun;
            }
        }

        public virtual string Description { get { return description; } }

        /// <summary>
        /// The objects one interaction offers to the parser; a plain object offers itself.
        /// </summary>
        public virtual InteractiveObject[] InteractionList { get { return new InteractiveObject[] { this }; } }

        /// <summary>
        /// The ModelModule's model, or this GameObject when there is none.
        /// </summary>
        public GameObject Model
        {
            get
            {
                ModelModule module = GetModule<ModelModule>();
                return module ? module.Model : gameObject;
            }
        }

        /// <summary>
        /// The collider the interaction ray hits: the CollisionModule's, or the first one found
        /// on this object or its children.
        /// </summary>
        public Collider InteractionCollider
        {
            get
            {
                CollisionModule module = GetModule<CollisionModule>();
                return module ? module.Collider : GetComponentInChildren<Collider>();
            }
        }

        /// <summary>
        /// Set while the object lies in a container; the parser keeps such objects in reach even
        /// though their model is hidden.
        /// </summary>
        public bool InContainer
        {
            get { return inContainer; }
            set { inContainer = value; }
        }

        protected Inventory CachedInventory
        {
            get { return cachedInventory ? cachedInventory : (cachedInventory = Global.Get<Inventory>()); }
        }

        #endregion

        #region Methods

        #region Parser Methods

        public bool CheckName(string word)
        {
            return names.Exists(n => n.ToLower() == word.ToLower()) || pluralNames.Exists(n => n.ToLower() == word.ToLower());
        }

        public bool CheckAdjectives(string word)
        {
            return adjectives.Exists(a => a.ToLower() == word.ToLower());
        }

        public Verb GetVerb(VerbType verbType)
        {
            return verbs.Find(v => v.verb == verbType);
        }

        /// <summary>
        /// Verbs set to reset on interact start over at their first reply.
        /// </summary>
        public void StartInteraction()
        {
            foreach (Verb verb in verbs)
                verb.Reset();
        }

        /// <summary>
        /// Answers a sentence aimed at this object with the first of its verbs whose type is among
        /// the typed verb word's flags, so "put" (Drop and Insert) finds whichever of the two this
        /// object has. With none, the verb's default failure is printed and the parser stops.
        /// </summary>
        /// <param name="spaceAfter">False while more replies of the same command follow.</param>
        /// <param name="showName">Prefixes the reply with Name when several objects answer.</param>
        public void CheckPhrase(Sentence sentence, bool spaceAfter = true, bool showName = false)
        {
            Verb verb = verbs.Find(v => (sentence.verb.verbType & v.verb) != 0);

            if (verb == null)
            {
                string output = InteractiveObjectUtility.GetDefaultFailure(sentence.verb.verbType);
                output = showName ? Name + ": " + output : output;
                Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);
                Parser.StopParser();
                return;
            }

            CheckVerb(sentence, verb, spaceAfter, showName);
        }

        /// <summary>
        /// An item named as the indirect object must be one the verb requires; a verb that
        /// requires items but got none goes on to DoVerb, which may ask for one.
        /// </summary>
        protected virtual void CheckVerb(Sentence sentence, Verb verb, bool spaceAfter = true, bool showName = false)
        {
            Item reqItem = sentence.indirectObject as Item;

            if (reqItem && (verb.requireItems.Count == 0 || !verb.RequiresItem(reqItem.ItemId)))
            {
                // A matching ItemCheck supplies the text and only resets the parser.
                ItemCheck itemCheck = verb.itemChecks.Find(ic => ic.itemId == reqItem.ItemId);
                Parser.OutputResult(itemCheck == null ? InteractiveObjectUtility.GetItemCheckFailure(this, reqItem, verb.verb) : itemCheck.output);

                if (itemCheck == null)
                    Parser.StopParser();
                else
                    Parser.ResetParser();

                return;
            }

            DoVerb(sentence, verb, verb.successEffect, spaceAfter, showName);
        }

        /// <summary>
        /// Runs the success effect a plain object can have (Add_To_Inventory hands out verb.items;
        /// any other effect is text only), then prints the reply: a word check matching the typed
        /// verb word, else the last handed-out item's text, else customOutput when outputType is
        /// Custom, else the verb's next output. OBJECTNAME becomes Name.
        /// </summary>
        protected virtual void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false)
        {
            string output = string.Empty;

            if (action == SuccessEffectId.Add_To_Inventory)
            {
                for (int i = 0; i < verb.items.Count; i++)
                {
                    Item item = PoolManager.Request(Global.ItemDatabase.FindItem(verb.items[i].itemId));
                    CachedInventory.ObtainItem(item);

                    if (i < verb.items.Count - 1)
                    {
                        if (!string.IsNullOrEmpty(verb.items[i].output))
                            Parser.OutputResult(verb.items[i].output, false);
                    }
                    else
                    {
                        output = verb.items[i].output;
                    }
                }
            }

            foreach (var wordCheck in verb.wordChecks)
            {
                if (wordCheck.word.ToLower() == sentence.verb.word.ToLower())
                {
                    output = wordCheck.output;
                    break;
                }
            }

            if (string.IsNullOrEmpty(output))
            {
                if (verb.outputType == OutputType.Custom)
                    output = verb.customOutput;
                else
                    output = verb.outputs.Count > 0 ? verb.Output : InteractiveObjectUtility.GetDefaultOutput(verb.verb);
            }

            output = showName ? Name + ": " + output : output;

            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);

            Parser.ResetParser();

            OnVerbSuccess(this, verb);

            if (spaceAfter && verb.destroyAfter)
                Destroy(gameObject);
        }

        protected void OnVerbSuccess(InteractiveObject obj, Verb verb)
        {
            VerbSuccess(obj, verb);
        }

        /// <summary>
        /// Keeps subject and verb for the player's answer to a question: waits for the end of the
        /// frame, by when the parser has cleared its caches for the finished command, then sets the
        /// cached subject, the cached verb and whether only the indirect object is still missing.
        /// Run it with StartCoroutine.
        /// </summary>
        protected IEnumerator SetParserInfo(InteractiveObject subject, TQWord verb, bool indirectObjectOnly = false)
        {
            yield return new WaitForEndOfFrame();

            Parser.SetCachedSubject(subject);
            Parser.SetCachedVerb(verb);
            Parser.SetIndirectObjectOnly(indirectObjectOnly);
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Read here so that subclasses see the loaded fields in their own Awake.
            if (objectInfoJson)
                FromJson(JsonParser.Parse(objectInfoJson.text));
        }

        /// <summary>
        /// Applies objectInfoJson again from a clean state, e.g. after another info was assigned.
        /// </summary>
        public void UpdateObject()
        {
            ResetObject();
            FromJson(JsonParser.Parse(objectInfoJson.text));
        }

        /// <summary>
        /// Clears the words, description and verbs so new info starts from nothing.
        /// </summary>
        public virtual void ResetObject()
        {
            names = new List<string>();
            pluralNames = new List<string>();
            adjectives = new List<string>();
            description = string.Empty;
            textColor = TextColors.Default;
            ignoreInGroups = false;
            verbs = new List<Verb>();
            inContainer = false;
        }

        /// <summary>
        /// Reads the "Info" section and the "Verbs" array, each replacing the current words or
        /// verbs only when present. Entries of the "Required Items" and "Obtainable Items" arrays
        /// go to the verb they name.
        /// </summary>
        public virtual void FromJson(JsonObject json)
        {
            JsonObject info = json.GetObject(InteractiveObjectUtility.INFO);

            if (info != null)
            {
                names = info.GetArray(InteractiveObjectUtility.NAMES, new JsonArray()).RawStringValues;
                pluralNames = info.GetArray(InteractiveObjectUtility.PLURAL_NAMES, new JsonArray()).RawStringValues;
                adjectives = info.GetArray(InteractiveObjectUtility.ADJECTIVES, new JsonArray()).RawStringValues;
                description = info.GetStringValue(InteractiveObjectUtility.DESCRIPTION, string.Empty);
                textColor = info.GetStringValue(InteractiveObjectUtility.TEXT_COLOR, TextColors.Default.ToString()).ToEnum<TextColors>();
                ignoreInGroups = info.GetBoolValue(InteractiveObjectUtility.IGNORE_IN_GROUP, false);
            }

            JsonArray verbArray = json.GetArray(InteractiveObjectUtility.VERB_INFO);

            if (verbArray != null)
            {
                verbs = new List<Verb>();

                foreach (JsonObject verbObject in verbArray.ObjectValues)
                    verbs.Add(new Verb(verbObject));
            }

            foreach (JsonObject requiredObject in json.GetArray(InteractiveObjectUtility.REQUIRED_ITEM, new JsonArray()).ObjectValues)
            {
                RequiredItemInfo required = new RequiredItemInfo(requiredObject);
                Verb verb = GetVerb(required.Verb);

                if (verb != null)
                    verb.requireItems.Add(required);
            }

            foreach (JsonObject obtainableObject in json.GetArray(InteractiveObjectUtility.OBTAINABLE_ITEM, new JsonArray()).ObjectValues)
            {
                ObtainableItemInfo obtainable = new ObtainableItemInfo(obtainableObject);
                Verb verb = GetVerb(obtainable.Verb);

                if (verb != null)
                    verb.obtainableItems.Add(obtainable);
            }
        }

        public virtual JsonObject ToJson()
        {
            JsonObject json = new JsonObject();

            JsonObject info = new JsonObject();
            info.Add(InteractiveObjectUtility.NAMES, ToJsonArray(names));
            info.Add(InteractiveObjectUtility.PLURAL_NAMES, ToJsonArray(pluralNames));
            info.Add(InteractiveObjectUtility.ADJECTIVES, ToJsonArray(adjectives));
            info.Add(InteractiveObjectUtility.DESCRIPTION, description);
            info.Add(InteractiveObjectUtility.TEXT_COLOR, textColor.ToString());
            info.Add(InteractiveObjectUtility.IGNORE_IN_GROUP, ignoreInGroups);
            json.Add(InteractiveObjectUtility.INFO, info);

            JsonArray verbArray = new JsonArray();
            foreach (Verb verb in verbs)
                verbArray.Add(verb.ToJson());
            json.Add(InteractiveObjectUtility.VERB_INFO, verbArray);

            return json;
        }

        private static JsonArray ToJsonArray(List<string> values)
        {
            JsonArray array = new JsonArray();
            foreach (string value in values)
                array.Add(new JsonString(value));
            return array;
        }

        #endregion
    }
}
