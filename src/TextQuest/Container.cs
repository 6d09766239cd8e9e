/*
 * Models a container that can be locked, unlocked, opened and closed and that holds items. Its
 * contents are built lazily on the first read of Contents: from initialItems when no saved record
 * exists (or Contents is read before Start), or else from the session's saved record, with each
 * item hidden until it is taken out. Opening exposes the contents to the parser and subscribes to
 * their VerbSuccess, so an item moved into or out of the inventory is dropped from the container;
 * closing undoes both. Inserts and removals save the container's state to the Session for the
 * current level and raise OnContentAdded or OnContentRemoved.
 */
using FendaTo.Common;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest {
    [AddComponentMenu("Text Quest/Interactions/Container")]
    public class Container : InteractiveObject {
        public delegate void ContainerEvent(Item contentItem);

        /// <summary>
        /// Both events start with empty delegates so they can be raised without a null check.
        /// </summary>
        public event ContainerEvent OnContentAdded = delegate { };
        public event ContainerEvent OnContentRemoved = delegate { };

        public int maxCapacity = 3;
        [Tooltip("Only these items can be placed in the container.")]
        public List<ItemId> specificItems = new List<ItemId>();

        public bool alwaysOpen = false;
        public bool listContents = true;
        public bool locked = false;
        public bool needsKey = false;
        /// <summary>
        /// The stored flag; IsOpen reports true regardless of it when alwaysOpen is set.
        /// </summary>
        private bool isOpen = false;

        public string noKeyMessage = "There doesn't seem to be any visible way to unlock the OBJECTNAME.";
        public string incorrectItemMessasge = "That ITEM won't fit.";

        /// <summary>
        /// Names of the animator booleans driven by SetAnimBools, which sets exactly one of them
        /// true per call.
        /// </summary>
        public string openId = "IsOpen";
        public string openingId = "IsOpening";
        public string closedId = "IsClosed";
        public string closingId = "IsClosing";

        /// <summary>
        /// dataId.name keys this container's saved record in the Session.
        /// </summary>
        public DataId dataId = DataId.None;

        [Tooltip("Items initially placed in the container.")]
        public List<ItemId> initialItems = new List<ItemId>();

        /// <summary>
        /// The live item list; rawContents mirrors it as item ids for saving.
        /// </summary>
        private List<Item> contents = new List<Item>();

        public List<ItemId> ContentIds {
            get {
                List<ItemId> ids = new List<ItemId>();

                foreach (Item item in contents) {
                    ids.Add(item.ItemId);
                }

                return ids;
            }
        }

        /// <summary>
        /// The saved record fetched in Start. While it is null, reading Contents builds a fresh
        /// record from initialItems.
        /// </summary>
        ContainerContents rawContents;
        /// <summary>
        /// Set once a saved record has been turned into live items, so that happens at most once.
        /// </summary>
        bool initialized = false;

        public List<Item> Contents {
            get {
                if (rawContents == null) {
                    //Init code to set initial items
                    if (rawContents == null) {
                        rawContents = new ContainerContents();
                    }

                    // The record takes its id from dataId so that the Session can match it later.
                    rawContents.id = dataId.name;

                    // Example: initialItems [A, B] yields two pooled items. Both are hidden, added
                    // to contents and to the record's id list, and the record's empty flag becomes
                    // false.
                    foreach (ItemId id in initialItems) {
                        Item item = PoolManager.Request<Item>(Global.ItemDatabase.FindItem(id));

                        AddItem(item);

                        //Disable item until taken out
                        item.InteractionCollider.enabled = false;
                        item.Model.SetActive(false);

                        if (item.GetComponent<ObjectRotation>() != null) {
                            item.GetComponent<ObjectRotation>().enabled = false;
                        }

                        rawContents.contents.Add(item.ItemId);
                    }

                    // Set after the loop, so a container with no initial items is saved as empty.
                    rawContents.empty = contents.Count == 0;

                    // The fresh record is stored for the current level straight away.
                    Session.SetLevelContainerInfo(Session.Level, this);
                } else if (!initialized) {
                    if (rawContents != null) {
                        initialized = true;

                        if (!rawContents.empty && contents.Count == 0) {
                            foreach (var id in rawContents.contents) {
                                Item item = PoolManager.Request<Item>(Global.ItemDatabase.FindItem(id));

                                AddItem(item);

                                //Disable item until taken out
                                item.InteractionCollider.enabled = false;
                                item.Model.SetActive(false);

                                if (item.GetComponent<ObjectRotation>() != null) {
                                    item.GetComponent<ObjectRotation>().enabled = false;
                                }
                            }
                        }
                    }
                }

                return contents;
            }
        }

        public virtual bool IsOpen {
            get {
                return alwaysOpen ? true : isOpen;
            }
            set {
                isOpen = value;
            }
        }

        /// <summary>
        /// Empty when listContents is off. Otherwise it is either a line saying the container is
        /// empty, or a header followed by one indented description line per item. Reading it may
        /// trigger the lazy load through Contents.
        /// </summary>
        string ContentDescription {
            get {
                if (!listContents) {
                    return string.Empty;
                }

                string output = string.Empty;

                if (Contents.Count == 0) {
                    output = "\nThe " + Name.ToLower() + " is empty.";
                } else {
                    output = "\nThe " + Name.ToLower() + "'s contents are:\n";

                    foreach (Item item in Contents) {
                        output += "  " + item.Description + "\n";
                    }
                }

                return output;
            }
        }

        /// <summary>
        /// Contents are appended only when the container is unlocked, open, has initial items
        /// configured and lists contents. A container configured with no initial items never lists
        /// contents here, even after items are inserted.
        /// </summary>
        public override string Description {
            get {
                if (locked || !IsOpen || initialItems.Count == 0 || !listContents) {
                    return description;
                } else {
                    return description + ContentDescription;
                }
            }
        }

        /// <summary>
        /// While open, the container and each of its items can be interacted with; while closed,
        /// only the base list applies.
        /// </summary>
        public override InteractiveObject[] InteractionList {
            get {
                if (IsOpen) {
                    List<InteractiveObject> list = new List<InteractiveObject>();

                    list.Add(this);

                    foreach (Item item in Contents) {
                        list.Add(item);
                    }

                    return list.ToArray();
                } else {
                    return base.InteractionList;
                }
            }
        }

        AnimationModule AnimModule {
            get {
                return GetModule<AnimationModule>();
            }
        }

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false) {
            string output = string.Empty;

            switch (verb.verb) {
                // When the verb has required items, the container unlocks. If the indirect object
                // is an Item, its matching entry is removed from the verb's required list, and a
                // consumable key is also taken out of the inventory.
                case VerbType.Unlock:
                    if (!locked) {
                        output = "The OBJECTNAME is already unlocked.";
                    } else if (verb.requireItems.Count > 0) {
                        output = verb.Output;
                        locked = false;

                        Item key = sentence.indirectObject as Item;

                        if (key != null) {
                            RequiredItemInfo requiredItem = verb.requireItems.FirstOrDefault(ri => ri.item == key.itemId);
                            verb.requireItems.Remove(requiredItem);

                            if (key.itemType == ItemType.Consumable) {
                                CachedInventory.RemoveItemFromInventory(CachedInventory.FindItem(key.itemId), true);
                            }
                        }
                    } else if (!needsKey) {
                        output = verb.Output;
                        locked = false;
                    } else {
                        output = noKeyMessage;
                    }

                    break;
                case VerbType.Open:
                    // The locked and already-open replies still go through the shared output and
                    // success steps below.
                    if (locked) {
                        output = "The OBJECTNAME is locked.";
                        Parser.StopParser();
                    } else if (IsOpen) {
                        output = "The OBJECTNAME is already open.";
                    } else {
                        // Opening sets isOpen, plays the opening animation, exposes the contents
                        // to the parser and subscribes to each item's VerbSuccess.
                        isOpen = true;
                        output = verb.Output + ContentDescription;

                        SetAnimBools(false, false, false, true);

                        Parser.SetInteractedObjects(Contents.ToArray());

                        foreach (var item in Contents) {
                            item.VerbSuccess += OnContentItemSuccess;
                        }
                    }
                    break;
                case VerbType.Close:
                    // An alwaysOpen container can't be closed: the default failure text is printed
                    // and the method returns before the shared success steps.
                    if (!IsOpen) {
                        output = "The OBJECTNAME is already closed.";
                    } else if (!alwaysOpen) {
                        isOpen = false;
                        output = verb.Output;

                        // Closing plays the closing animation, hides the contents from the parser
                        // and drops the item subscriptions.
                        SetAnimBools(false, true, false, false);

                        Parser.RemoveInteractedObjects(Contents.ToArray());

                        foreach (var item in Contents) {
                            item.VerbSuccess -= OnContentItemSuccess;
                        }
                    } else {
                        Parser.OutputResult(InteractiveObjectUtility.DefaultOutputFailure);
                        Parser.StopParser();
                        return;
                    }
                    break;
                case VerbType.Examine:
                    // Contents are listed only when the container is unlocked, open and set to
                    // list them. Otherwise the base class handles the verb and the return skips
                    // the shared steps below.
                    if (!locked && IsOpen && listContents) {
                        output = verb.Output + ContentDescription;
                        break;
                    }
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);

                    return;
                default:
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);

                    return;
            }

            // Shared steps for the cases that break out of the switch: fill an empty reply, add
            // the name prefix, replace OBJECTNAME, reset the parser, report success, and destroy
            // the object when both spaceAfter and destroyAfter are set.
            output = !string.IsNullOrEmpty(output) ? output : verb.Output;
            output = showName ? Name + ": " + output : output;

            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);
            Parser.ResetParser();
            OnVerbSuccess(this, verb);

            if (spaceAfter && verb.destroyAfter) {
                Destroy(gameObject);
            }
        }

        public void InsertItem(Item item, string output = "Done.") {
            // An empty specificItems list admits any item. An item held in the inventory is first
            // removed from it and from the session's item coordinates.
            if (specificItems.Count == 0 || specificItems.Contains(item.ItemId)) {
                if (item.IsInInventory) {
                    CachedInventory.RemoveItemFromInventory(item);
                    Session.RemoveItemCoordinate(item);
                }
                // Adding through Contents runs the lazy load first, so initial or saved items
                // exist before the new one is added.
                Contents.Add(item);

                item.InContainer = true;
                item.ContainerObject = this;

                Parser.SetInteractedObjects(new InteractiveObject[] { item });

                // The VerbSuccess subscription is made one frame later by ListenerDelay.
                StartCoroutine(ListenerDelay(item));

                Session.SetLevelContainerInfo(Session.Level, this);

                OnContentAdded(item);

                Parser.OutputResult(output);
            } else {
                Parser.StopParser();
                // ITEM in the message is replaced with the rejected item's name.
                Parser.OutputResult(incorrectItemMessasge.Replace("ITEM", item.Name), true);
            }
        }

        public void RemoveItem(Item item) {
            // Works on the live list directly. It clears the item's link to the container and
            // drops the subscription, then saves the state and notifies listeners.
            contents.Remove(item);

            item.InContainer = false;
            item.ContainerObject = null;

            item.VerbSuccess -= OnContentItemSuccess;

            Session.SetLevelContainerInfo(Session.Level, this);

            OnContentRemoved(item);
        }

        /// <summary>
        /// Used by the lazy load. Unlike InsertItem, it does no filtering, saving, parser or event
        /// work.
        /// </summary>
        public void AddItem(Item item) {
            contents.Add(item);

            item.InContainer = true;
            item.ContainerObject = this;
        }

        void OnContentItemSuccess(InteractiveObject obj, Verb verb) {
            // Taking an item into or out of the inventory removes it from this container.
            if (verb.successEffect == SuccessEffectId.Add_To_Inventory || verb.successEffect == SuccessEffectId.Remove_From_Inventory) {
                RemoveItem(obj.GetComponent<Item>());
            }
        }

        /// <summary>
        /// Only the first true flag takes effect; with none true nothing changes, and nothing
        /// happens without an animation module.
        /// </summary>
        void SetAnimBools(bool isClosed, bool isClosing, bool isOpened, bool isOpening) {
            if (AnimModule) {
                if (isClosed) {
                    AnimModule.SetBool(closedId, true);
                    AnimModule.SetBool(closingId, false);
                    AnimModule.SetBool(openId, false);
                    AnimModule.SetBool(openingId, false);
                } else if (isClosing) {
                    AnimModule.SetBool(closedId, false);
                    AnimModule.SetBool(closingId, true);
                    AnimModule.SetBool(openId, false);
                    AnimModule.SetBool(openingId, false);
                } else if (isOpened) {
                    AnimModule.SetBool(closedId, false);
                    AnimModule.SetBool(closingId, false);
                    AnimModule.SetBool(openId, true);
                    AnimModule.SetBool(openingId, false);
                } else if (isOpening) {
                    AnimModule.SetBool(closedId, false);
                    AnimModule.SetBool(closingId, false);
                    AnimModule.SetBool(openId, false);
                    AnimModule.SetBool(openingId, true);
                }
            }
        }

        IEnumerator ListenerDelay(Item item) {
            yield return null;

            item.VerbSuccess += OnContentItemSuccess;
        }

        /// <summary>
        /// Restores the container's defaults, except that both messages become empty rather than
        /// their field texts. Contents and the open state are left as they are.
        /// </summary>
        public override void ResetObject() {
            base.ResetObject();

            initialItems = new List<ItemId>();
            dataId = DataId.None;
            listContents = true;
            maxCapacity = 3;
            locked = false;
            needsKey = false;
            alwaysOpen = false;
            noKeyMessage = string.Empty;
            incorrectItemMessasge = string.Empty;
        }

        public override void FromJson(JsonObject json) {
            base.FromJson(json);

            // Runs only when a "Container" object is present. Item names that resolve to
            // ItemId.None are skipped, and initialItems is appended to, not replaced.
            JsonObject obj = json.GetObject("Container");

            if (obj != null) {
                var initialItemIdStrings = obj.GetArray("INITIAL_ITEMS");

                for (int i = 0; i < initialItemIdStrings.Length; i++) {
                    var itemId = CollectionManager.Find<ItemId>(initialItemIdStrings.GetStringValueAtIndex(i));

                    if (itemId != ItemId.None) {
                        initialItems.Add(itemId);
                    }
                }

                string dataString = obj.GetStringValue("DATA_ID");
                // The data id is looked up in the first DataId collection only.
                var dataIds = CollectionManager.GetCollections<DataId>()[0];
                dataId = dataIds.Find(dataString);

                listContents = obj.GetBoolValue("LIST_CONTENTS");
                maxCapacity = obj.GetIntValue("CAPACITY");
                locked = obj.GetBoolValue("LOCKED");
                needsKey = obj.GetBoolValue("NEEDS_KEY");
                alwaysOpen = obj.GetBoolValue("ALWAYS_OPEN");
                noKeyMessage = obj.GetStringValue("NO_KEY");
                incorrectItemMessasge = obj.GetStringValue("BAD_ITEM");
            }
        }

        public override JsonObject ToJson() {
            return base.ToJson();
        }

        void Start() {
            // Because the saved record is fetched here, a read of Contents before Start builds the
            // contents from initialItems instead.
            rawContents = Session.GetContainerContents(dataId.name);
        }
    }
}
