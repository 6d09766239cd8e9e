/*
 * Defines an object the text parser can pick up, drop, equip, light, combine and put in
 * containers. CheckVerb screens a parsed sentence (indirect object, required items, inventory and
 * equip requirements) before handing it to DoVerb. DoVerb carries out the effect against the
 * cached inventory, containers and the object pool. Failing DoVerb branches print a message, stop
 * the parser and return. Branches that break out of the switch feed a shared tail: word checks,
 * OBJECTNAME substitution, parser reset and OnVerbSuccess. Equip and Unequip handle the visible
 * model and HUD overlay, and FromJson/ToJson store the item fields under an "Item" key.
 */
#region Using Statements

using UnityEngine;
using System;

using FendaTo.Common;
using LumenWorks.Framework.IO.Csv;

#endregion

namespace FendaTo.TextQuest
{
    [AddComponentMenu("Text Quest/Interactions/Item")]
    public class Item : InteractiveObject
    {
        #region Fields

        /// <summary>
        /// Also reported through the Id override, so the item is identified by this value wherever
        /// ObjectId is used.
        /// </summary>
        public ItemId itemId = ItemId.None;

        /// <summary>
        /// Only ItemType.Equippable lets IsEquipped become true and lets Equip do anything.
        /// </summary>
        public ItemType itemType = ItemType.Default;

        /// <summary>
        /// Flags read by EquipTypeUtility.Contains. Visible shows the model on the equipped layer,
        /// and Overlay shows a HUD overlay; both can be set.
        /// </summary>
        public EquipType equipType = EquipType.Visible;

        /// <summary>
        /// Sprite and colours handed to HUDView.ShowEffectOverlay when an Overlay item is equipped.
        /// </summary>
        public Sprite overlaySprite;

        public Color overlayColor = new Color(0.3f, 0, 0.3f, 0.25f);

        public Color overlayBackground = new Color(0, 0, 0, 0.25f);

        public Vector3 equipPos = Vector3.zero;

        public Vector3 equipRot = Vector3.zero;

        public float weight = 1f;

        /// <summary>
        /// Checked by the Light effect: items without it answer "You can't …" instead of lighting.
        /// </summary>
        public bool isLightSource = false;

        /// <summary>
        /// Selects what CombatEffectMessage builds: Heal and Damage use combatMessage, and Equip
        /// yields "Equip" or "Unequip".
        /// </summary>
        public ItemCombatEffect combatEffect;

        public CombatEquipPoint combatEquipPoint;

        public float combatAmount = 0f;

        /// <summary>
        /// Template in which EFFECTAMOUNT is replaced by combatAmount.
        /// </summary>
        public string combatMessage = string.Empty;

        public string combatMessageReverse = string.Empty;

        #endregion

        #region Variables

        /// <summary>
        /// The container currently holding this item. The pickup and drop paths fall back to it
        /// when the sentence names no container.
        /// </summary>
        protected Container containerObject = null;

        /// <summary>
        /// Backing field for IsLit. Subclasses override IsLit around this field.
        /// </summary>
        protected bool isLit = false;

        /// <summary>
        /// Written through the IsEquipped setter. ResetObject and FromJson write it directly,
        /// skipping the Equippable check.
        /// </summary>
        private bool isEquipped = false;

        private string uniqueId = string.Empty;

        #endregion

        #region Properties

        public override ObjectId Id { get { return itemId; } }

        public ItemId ItemId { get { return itemId; } }

        /// <summary>
        /// Builds the combat text for the current effect. With combatMessage "Heals EFFECTAMOUNT
        /// HP" and combatAmount 5 the result is "Heals 5 HP". Any effect other than Heal, Damage or
        /// Equip gives an empty string.
        /// </summary>
        public string CombatEffectMessage
        {
            get
            {
                var message = string.Empty;

                switch (combatEffect)
                {
                    case ItemCombatEffect.Heal:
                    case ItemCombatEffect.Damage:
                        message = combatMessage.Replace("EFFECTAMOUNT", combatAmount.ToString());
                        break;
                    case ItemCombatEffect.Equip:
                        message = (IsEquipped ? "Unequip" : "Equip");
                        break;
                }

                return message;
            }
        }

        public Container ContainerObject
        {
            get { return containerObject; }
            set { containerObject = value; }
        }

        /// <summary>
        /// Membership test against the cached inventory's Contents, evaluated fresh on each read.
        /// </summary>
        public bool IsInInventory { get { return CachedInventory.Contents.Contains(this); } }

        public virtual bool IsLit { get { return isLit; } set { isLit = value; } }

        public bool IsEquipped
        {
            get { return isEquipped; }
            // Non-equippable items keep their current value and only log a warning, so callers
            // cannot mark them equipped through this property.
            set
            {
                if (itemType == ItemType.Equippable)
                    isEquipped = value;
                else
                    Debug.LogWarning("Setting an unequippable item to be equipped.");
            }
        }

        public string UniqueId { get { return uniqueId; } }

        #endregion

        #region Methods

        #region Parser Methods

        /// <summary>
        /// Screens a sentence in a fixed order before DoVerb runs. Each failing check prints a
        /// message and either stops or resets the parser. The order matters: the container and
        /// combinable shortcut comes first, so those sentences skip every requirement below.
        /// </summary>
        protected override void CheckVerb(Sentence sentence, Verb verb, bool spaceAfter = true, bool showName = false)
        {
            // A Container or ICombinable indirect object bypasses the required-item, inventory and
            // equip checks entirely.
            if (sentence.indirectObject != null)
            {
                if (sentence.indirectObject is Container)
                {
                    DoVerb(sentence, verb, verb.successEffect, spaceAfter, showName);
                    return;
                }
                else if (sentence.indirectObject is ICombinable)
                {
                    DoVerb(sentence, verb, verb.successEffect, spaceAfter, showName);
                    return;
                }
            }

            // The verb needs another object but none was named. The player is asked which one, and
            // this item and the verb word are handed to SetParserInfo in a coroutine.
            if (verb.requireItems.Count > 0 && sentence.indirectObject == null)
            {
                Parser.OutputResult("What would you like to " + sentence.verb.word.ToLower() + " the " + Name + " with?");
                Parser.StopParser();
                StartCoroutine(SetParserInfo(this, sentence.verb, true));
                return;
            }

            // Null when the indirect object is missing or not an Item. It is tested through
            // Unity's object truthiness in the condition below.
            Item reqItem = sentence.indirectObject as Item;

            // && binds tighter than ||: fail when an item was given to a verb needing none, or
            // when the given object is not one the verb requires.
            if (reqItem && verb.requireItems.Count == 0 || verb.requireItems.Count > 0 && !verb.RequiresItem(sentence.indirectObject.Id))
            {
                // Either side of the condition guarantees a non-null indirect object. The first
                // needs reqItem; the second is reached only after the prompt above has returned
                // for a null one. A matching ItemCheck supplies custom text.
                ItemCheck itemCheck = verb.itemChecks.Find((ItemCheck ic) => { return ic.itemId == sentence.indirectObject.Id; });
                string failure = itemCheck == null ? InteractiveObjectUtility.GetItemCheckFailure(this, sentence.indirectObject, verb.verb) : itemCheck.output;
                Parser.OutputResult(failure);

                // A scripted ItemCheck answer counts as handled, so the parser is reset. The
                // generic failure from InteractiveObjectUtility stops it instead.
                if (itemCheck == null)
                    Parser.StopParser();
                else
                    Parser.ResetParser();

                return;
            }

            // Verb flags: inInventoryOnly demands the item be carried, and equippedOnly demands it
            // be equipped. They are tested in that order, so an uncarried item reports the
            // inventory message first.
            if (verb.inInventoryOnly && !IsInInventory)
            {
                Parser.OutputResult("The " + Name + " isn't in your inventory.");
                Parser.StopParser();
                return;
            }

            if (verb.equippedOnly && !IsEquipped)
            {
                Parser.OutputResult("Best equip the " + Name + " before trying to " + sentence.verb.word.ToLower() + " it.");
                Parser.StopParser();
                return;
            }

            DoVerb(sentence, verb, verb.successEffect, spaceAfter, showName);
        }

        /// <summary>
        /// Switches on the action argument, not verb.successEffect, so subclasses can forward any
        /// effect. Each case either returns early or leaves output set for the shared tail after
        /// the switch.
        /// </summary>
        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false)
        {
            string output = string.Empty;

            switch (action)
            {
                case SuccessEffectId.Text_Only:

                    // Only Combine and Insert do anything here. Other verbs under Text_Only fall
                    // through to the tail with an empty output, which becomes verb.Output.
                    switch (verb.verb)
                    {
                        case VerbType.Combine:
                        case VerbType.Insert:
                            // Without a named indirect object, the first entry of
                            // Parser.interactingObjects is borrowed, or null when that list is
                            // empty.
                            if (sentence.indirectObject == null)
                                sentence.indirectObject = (Parser.interactingObjects.Count == 0) ? null : Parser.interactingObjects[0];

                            // A combinable target gets the sentence with roles swapped: this item
                            // becomes the indirect object and the target runs CheckPhrase. A
                            // container target receives this item through InsertItem with "Done.".
                            // Both return before the tail, so OnVerbSuccess is not raised here.
                            if (sentence.indirectObject != null)
                            {
                                if (sentence.indirectObject is ICombinable)
                                {
                                    var indirect = sentence.indirectObject;
                                    sentence.indirectObject = this;
                                    indirect.CheckPhrase(sentence, spaceAfter);
                                    return;
                                }
                                else if (sentence.indirectObject is Container)
                                {
                                    (sentence.indirectObject as Container).InsertItem(this, "Done.");
                                    return;
                                }
                            }
                            break;
                    }

                    break;

                case SuccessEffectId.Add_To_Inventory:

                    #region Add To Inventory

                    // An empty verb.items means the player is taking this item. A non-empty list
                    // means the verb grants the listed items instead.
                    if (verb.items.Count == 0)
                    {
                        // The container route applies when a container is named or this item
                        // already sits in one.
                        if (sentence.indirectObject is Container || ContainerObject != null)
                        {
                            // A named indirect object takes precedence over ContainerObject. If it
                            // is not a Container, the cast yields null even when ContainerObject
                            // is set, and the code drops to the generic take below.
                            Container container = (sentence.indirectObject != null) ? sentence.indirectObject as Container : ContainerObject;

                            if (container != null)
                            {
                                // No direction, or the direction Out, means taking the item out of
                                // the container; the container must be open.
                                if (sentence.direction == null || sentence.direction.direction == DirectionType.Out)
                                {
                                    if (container.IsOpen)
                                    {
                                        if (CachedInventory.CanCarryItem(this))
                                        {
                                            // The inventory takes the item before the container
                                            // releases it, and the output is a fixed "Done."
                                            // unless a word check overrides it.
                                            CachedInventory.ObtainItem(this);
                                            container.RemoveItem(this);
                                            output = "Done.";
                                        }
                                        else
                                        {
                                            // Returns before the success event, which would take the item out of the container.
                                            Parser.OutputResult((CachedInventory.InventoryFull ? "Your inventory is full! You will have to drop something to pick up the OBJECTNAME." : "You are overburdened! You will have to drop something to pick up the OBJECTNAME.").Replace("OBJECTNAME", Name));
                                            Parser.StopParser();
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        Parser.OutputResult("The " + container.Name + " is not open.");
                                        Parser.StopParser();
                                        return;
                                    }
                                    break;
                                }
                            }

                            // Reached when the direction was not "out" or the named object is no
                            // container; the item still needs room and leaves its container.
                            if (!CachedInventory.CanCarryItem(this))
                            {
                                Parser.OutputResult((CachedInventory.InventoryFull ? "Your inventory is full! You will have to drop something to pick up the OBJECTNAME." : "You are overburdened! You will have to drop something to pick up the OBJECTNAME.").Replace("OBJECTNAME", Name));
                                Parser.StopParser();
                                return;
                            }
                            // The generic take from a container: the output comes from the verb,
                            // the inventory takes the item, and then the item is removed from its
                            // remembered container if it has one.
                            output = verb.Output;
                            CachedInventory.ObtainItem(this);
                            if (ContainerObject != null)
                                ContainerObject.RemoveItem(this);
                        }
                        else
                        {
                            // No container involved: a plain pickup, refused when the item is
                            // already carried or cannot be carried.
                            if (IsInInventory)
                            {
                                Parser.OutputResult("The " + Name + " is already in your inventory.");
                                Parser.StopParser();
                                return;
                            }

                            if (CachedInventory.CanCarryItem(this))
                            {
                                CachedInventory.ObtainItem(this);
                                output = verb.Output;
                            }
                            else
                            {
                                Parser.OutputResult((CachedInventory.InventoryFull ? "Your inventory is full! You will have to drop something to pick up the OBJECTNAME." : "You are overburdened! You will have to drop something to pick up the OBJECTNAME.").Replace("OBJECTNAME", Name));
                                Parser.StopParser();
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Each listed item is fetched from the pool by its database entry and
                        // given to the inventory. Every output but the last is printed at once
                        // with no trailing space, and the last becomes the tail's output. For
                        // example, with items [A "Got A", B ""], "Got A" is printed and the output
                        // becomes verb.Output.
                        for (int i = 0; i < verb.items.Count; i++)
                        {
                            Item item = PoolManager.Request(Global.ItemDatabase.FindItem(verb.items[i].itemId));

                            CachedInventory.ObtainItem(item);

                            if (i < verb.items.Count - 1)
                            {
                                if (!string.IsNullOrEmpty(verb.items[i].output))
                                    Parser.OutputResult(verb.items[i].output, false);
                                else
                                    Parser.OutputResult(verb.Output, false);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(verb.items[i].output))
                                    output = verb.items[i].output;
                                else
                                    output = verb.Output;
                            }
                        }
                    }

                    #endregion
                    break;

                case SuccessEffectId.Remove_From_Inventory:

                    #region Remove From Inventory

                    // An empty verb.items means the player is putting down or putting away this
                    // item. A non-empty list moves the listed items instead.
                    if (verb.items.Count == 0)
                    {
                        if (sentence.indirectObject is Container || ContainerObject != null)
                        {
                            // Same precedence as pickup: a named object wins over ContainerObject,
                            // and a named non-container gives null here.
                            Container container = (sentence.indirectObject != null) ? sentence.indirectObject as Container : ContainerObject;

                            if (container != null)
                            {
                                // No direction, or the direction In, means putting the item into
                                // the container.
                                if (sentence.direction == null || sentence.direction.direction == DirectionType.In)
                                {
                                    if (container.IsOpen)
                                    {
                                        if (IsInInventory)
                                        {
                                            // Capacity is a count of entries. With maxCapacity 3
                                            // and three items inside, the answer is "There is no
                                            // room.".
                                            if (container.Contents.Count < container.maxCapacity)
                                            {
                                                // Inserts the instance the inventory returns for
                                                // this ItemId, with "Done." passed as the message.
                                                var toAdd = CachedInventory.FindItem(ItemId);
                                                container.InsertItem(toAdd, "Done.");
                                            }
                                            else
                                            {
                                                Parser.OutputResult("There is no room.");
                                                Parser.StopParser();
                                            }
                                        }
                                        else
                                        {
                                            Parser.OutputResult("The " + Name + " isn't in your inventory.");
                                            Parser.StopParser();
                                        }
                                    }
                                    else
                                    {
                                        Parser.OutputResult("The " + container.Name + " is not open.");
                                        Parser.StopParser();
                                    }
                                    // Every outcome of the container route returns here, success
                                    // included. The tail, word checks, parser reset and
                                    // OnVerbSuccess are all skipped for it.
                                    return;
                                }
                            }

                            // Reached when the direction is not In or the named object is not a
                            // container; the item is dropped normally.
                            if (!IsInInventory)
                            {
                                Parser.OutputResult("The " + Name + " isn't in your inventory.");
                                Parser.StopParser();
                                return;
                            }
                            output = verb.Output;
                            CachedInventory.DropItem(ItemId);
                        }
                        else
                        {
                            if (!IsInInventory)
                            {
                                Parser.OutputResult("The " + Name + " isn't in your inventory.");
                                Parser.StopParser();
                                return;
                            }

                            // An equipped item is unequipped through the inventory before it is
                            // dropped.
                            if (IsEquipped) Global.Get<Inventory>().UnequipItem();

                            output = verb.Output;
                            CachedInventory.DropItem(itemId);
                        }
                    }
                    else
                    {
                        // Each listed item is looked up in the inventory. It goes into a named
                        // container when no direction or In was given, and is dropped otherwise.
                        // Outputs follow the same rule as granting: all but the last are printed
                        // immediately.
                        for (int i = 0; i < verb.items.Count; i++)
                        {
                            Item item = CachedInventory.FindItem(verb.items[i].itemId);

                            if (sentence.indirectObject != null)
                            {
                                Container container = sentence.indirectObject as Container;

                                if (container != null && (sentence.direction == null || sentence.direction.direction == DirectionType.In))
                                {
                                    // Insertion into the container comes first, then removal from
                                    // the inventory with both flags false.
                                    container.InsertItem(item, "Done.");
                                    CachedInventory.RemoveItemFromInventory(item, false, false);
                                }
                                else
                                {
                                    CachedInventory.DropItem(verb.items[i].itemId);
                                }
                            }
                            else
                            {
                                CachedInventory.DropItem(verb.items[i].itemId);
                            }

                            if (i < verb.items.Count - 1)
                            {
                                if (!string.IsNullOrEmpty(verb.items[i].output))
                                    Parser.OutputResult(verb.items[i].output, false);
                                else
                                    Parser.OutputResult(verb.Output, false);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(verb.items[i].output))
                                    output = verb.items[i].output;
                                else
                                    output = verb.Output;
                            }
                        }
                    }
                    break;

                #endregion

                case SuccessEffectId.Equip:

                    #region Equip

                    // Equipping this item requires it to be carried and Equippable. The three
                    // refusals, in order, are not carried, not equippable, and already equipped.
                    if (verb.items.Count == 0)
                    {
                        if (IsInInventory)
                        {
                            if (itemType != ItemType.Equippable)
                            {
                                Parser.OutputResult("You can't equip the " + Name.ToLower() + ".");
                                Parser.StopParser();
                                return;
                            }
                            else
                            {
                                if (!IsEquipped)
                                {
                                    Global.Get<Inventory>().EquipItem(this);
                                    output = "Equipped " + Name.ToLower() + ".";
                                }
                                else
                                {
                                    Parser.OutputResult("You already have the " + Name.ToLower() + " equipped.");
                                    Parser.StopParser();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            Parser.OutputResult("The " + Name.ToLower() + " isn't in your inventory.");
                            Parser.StopParser();
                            return;
                        }
                    }
                    else
                    {
                        // When the verb names an item, the inventory's copy is used. If there is
                        // none, a new one is spawned from the pool at the hero's EquipPoint and
                        // obtained, and "Taken." is printed first.
                        Item item = CachedInventory.FindItem(verb.items[0].itemId);

                        if (item == null)
                        {
                            item = PoolManager.Request(Global.ItemDatabase.FindItem(verb.items[0].itemId), Global.Hero.EquipPoint.position, Quaternion.identity);
                            CachedInventory.ObtainItem(item);
                            Parser.OutputResult("Taken.", false);
                        }

                        if (item.itemType != ItemType.Equippable)
                        {
                            Parser.OutputResult("You can't equip the " + item.Name.ToLower() + ".");
                            Parser.StopParser();
                            return;
                        }
                        else
                        {
                            if (!item.IsEquipped)
                            {
                                // The spawned or found item is parented to the hero's EquipPoint
                                // at zero local offset before the inventory equips it.
                                item.transform.parent = Global.Hero.EquipPoint;
                                item.transform.localPosition = Vector3.zero;
                                Global.Get<Inventory>().EquipItem(item);
                                output = "Equipped " + item.Name + ".";
                            }
                            else
                            {
                                Parser.OutputResult("You already have the " + item.Name.ToLower() + " equipped.");
                                Parser.StopParser();
                                return;
                            }
                        }
                    }

                    #endregion

                    break;

                case SuccessEffectId.Unequip:

                    #region Unequip

                    // Unequipping needs the item carried and equipped. Inventory.UnequipItem takes
                    // no argument, so it acts on whatever the inventory holds as equipped.
                    if (IsInInventory)
                    {
                        if (IsEquipped)
                        {
                            Global.Get<Inventory>().UnequipItem();
                            output = "Unequipped " + Name + ".";
                        }
                        else
                        {
                            Parser.OutputResult("You don't have the " + Name + " equipped.");
                            Parser.StopParser();
                            return;
                        }
                    }
                    else
                    {
                        Parser.OutputResult("The " + Name.ToLower() + " isn't in your inventory.");
                        Parser.StopParser();
                        return;
                    }
                    break;

                #endregion

                case SuccessEffectId.Light:

                    #region Light

                    // Refusals are checked in this order: not carried, not a light source, not
                    // equipped, already lit.
                    if (IsInInventory)
                    {
                        if (isLightSource)
                        {
                            // Only an equipped light source can be lit; each failure prints its own
                            // message and stops the parser.
                            if (IsEquipped)
                            {
                                if (!IsLit)
                                {
                                    IsLit = true;
                                    output = verb.Output;
                                }
                                else
                                {
                                    Parser.OutputResult("The " + Name.ToLower() + " is already lit.");
                                    Parser.StopParser();
                                    return;
                                }
                            }
                            else
                            {
                                Parser.OutputResult("Best equip the " + Name.ToLower() + " before lighting it.");
                                Parser.StopParser();
                                return;
                            }
                        }
                        else
                        {
                            Parser.OutputResult("You can't " + sentence.verb.word.ToLower() + " the " + Name.ToLower() + ".");
                            Parser.StopParser();
                            return;
                        }
                    }
                    else
                    {
                        Parser.OutputResult("The " + Name.ToLower() + " isn't in your inventory.");
                        Parser.StopParser();
                        return;
                    }

                    break;

                #endregion

                case SuccessEffectId.Extinguish:

                    #region Extinguish

                    // Extinguishing checks only carriage and the lit state, not isLightSource or
                    // IsEquipped.
                    if (IsInInventory)
                    {
                        if (IsLit)
                        {
                            IsLit = false;
                            output = verb.Output;
                        }
                        else
                        {
                            Parser.OutputResult("The " + Name + " is not lit.");
                            Parser.StopParser();
                            return;
                        }
                    }
                    else
                    {
                        Parser.OutputResult("The " + Name.ToLower() + " isn't in your inventory.");
                        Parser.StopParser();
                        return;
                    }

                    break;

                #endregion

                case SuccessEffectId.Combine_Items:

                    #region Combine Items

                    // A combinable indirect object performs the combination itself through
                    // CombineWithItem. The method returns without the tail.
                    if (sentence.indirectObject is ICombinable)
                    {
                        (sentence.indirectObject as ICombinable).CombineWithItem(this);
                        return;
                    }
                    else if (IsInInventory)
                    {
                        // The required item is the entry of verb.requiredItems equal to the
                        // indirect item's id (ItemId.None when the indirect object is not an
                        // Item). That id is then looked up in the inventory. A null result
                        // produces the refusal.
                        Item indirectItem = sentence.indirectObject as Item;
                        Item reqItem = 
                            CachedInventory.FindItem(verb.requiredItems.Find((ItemId it) => { return it == (indirectItem == null ? ItemId.None : indirectItem.ItemId); })
                        );

                        if (reqItem == null)
                        {
                            Parser.OutputResult("You can't " + sentence.verb.word.ToLower() + " the " + Name + " with the " + sentence.indirectObject.Name + ".");
                            Parser.StopParser();
                            return;
                        }
                        else
                        {
                            // Each product of the combination is spawned from the pool under the
                            // inventory's transform and added directly. Messages follow the same
                            // last-one-wins rule as granting items.
                            for (int i = 0; i < verb.items.Count; i++)
                            {
                                var item = PoolManager.Request(Global.ItemDatabase.FindItem(verb.items[i].itemId), CachedInventory.transform);
                                CachedInventory.AddItemToInventory(item);

                                if (i < verb.items.Count - 1)
                                {
                                    if (!string.IsNullOrEmpty(verb.items[i].output))
                                        Parser.OutputResult(verb.items[i].output, false);
                                    else
                                        Parser.OutputResult(verb.Output, false);
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(verb.items[i].output))
                                        output = verb.items[i].output;
                                    else
                                        output = verb.Output;
                                }
                            }

                            // destroyAfter consumes the required item here. Because the tail also
                            // honours destroyAfter when spaceAfter is true, both items are
                            // recycled in that case.
                            if (verb.destroyAfter)
                            {
                                CachedInventory.RemoveItemFromInventory(reqItem, false, false);
                                PoolManager.Recycle(reqItem.gameObject);
                            }
                        }
                    }
                    else
                    {
                        Parser.OutputResult("The " + Name + " isn't in your inventory.");
                        Parser.StopParser();
                        return;
                    }

                    #endregion

                    break;

                // Any success effect without a case is treated as not understood and stops the
                // parser.
                default:
                    Parser.OutputResult("I did not understand that sentence.", spaceAfter);
                    Parser.StopParser();
                    return;
            }

            // When word checks are listed, the one matching the typed verb word replaces any
            // output set above.
            if (verb.wordChecks.Count == 0)
            {
                if (output == string.Empty)
                    output = verb.Output;
            }
            else
            {
                foreach (var wordcheck in verb.wordChecks)
                {
                    if (wordcheck.word.ToLower() == sentence.verb.word.ToLower())
                    {
                        output = wordcheck.output;
                        break;
                    }
                }
            }

            // A word check with empty output, or a branch that set none, falls back to
            // verb.Output.
            output = !string.IsNullOrEmpty(output) ? output : verb.Output;

            // With showName the result reads e.g. "Torch: Done.". OBJECTNAME substitution happens
            // after the prefix.
            output = showName ? Name + ": " + output : output;

            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);

            // Reset precedes OnVerbSuccess, so listeners see a parser ready for the next command.
            Parser.ResetParser();

            OnVerbSuccess(this, verb);

            // Destruction needs both spaceAfter and destroyAfter. The item leaves the inventory
            // only if it is carried, then its GameObject goes back to the pool.
            if (spaceAfter && verb.destroyAfter)
            {
                if (IsInInventory)
                    CachedInventory.RemoveItemFromInventory(this, false, false);
                PoolManager.Recycle(gameObject);
            }
        }
        #endregion

        #region Equipping

        /// <summary>
        /// Applies equipping visuals once, and only for equippable items not already equipped.
        /// IsEquipped is set last.
        /// </summary>
        public virtual void Equip()
        {
            if (!IsEquipped && itemType == ItemType.Equippable)
            {
                if (EquipTypeUtility.Contains(equipType, EquipType.Visible))
                {
                    Model.SetActive(true);

                    Model.layer = GlobalVariables.LayerEquipped;

                    // GetComponentInChildren<Transform>() returns the model's own transform,
                    // because the search starts on the object itself. The loop therefore relabels
                    // the model's direct children, not deeper descendants.
                    foreach (Transform child in Model.transform.GetComponentInChildren<Transform>())
                        child.gameObject.layer = GlobalVariables.LayerEquipped;
                }

                if (EquipTypeUtility.Contains(equipType, EquipType.Overlay))
                {
                    // Overlay items show their sprite and colours on the HUD while equipped.
                    UI.Get<HUDView>().ShowEffectOverlay(overlaySprite, overlayColor, overlayBackground);
                }

                IsEquipped = true;
            }
        }

        /// <summary>
        /// Reverses Equip when the item is equipped: the model is hidden and moved back to the
        /// interactive layer, the overlay is hidden, and IsEquipped is cleared.
        /// </summary>
        public virtual void Unequip(string message = "Unequipped OBJECTNAME", bool spaceAfter = true)
        {
            if (IsEquipped)
            {
                if (EquipTypeUtility.Contains(equipType, EquipType.Visible))
                {
                    Model.SetActive(false);

                    Model.layer = GlobalVariables.LayerInteractive;

                    // The model is inactive now, so its own Transform is iterated directly.
                    foreach (Transform child in Model.transform)
                        child.gameObject.layer = GlobalVariables.LayerInteractive;
                }

                if (EquipTypeUtility.Contains(equipType, EquipType.Overlay))
                {
                    UI.Get<HUDView>().HideEffectOverlay();
                }

                IsEquipped = false;
            }
        }

        #endregion

        /// <summary>
        /// Restores identity, type, light and equip state to their defaults after the base reset.
        /// Fields such as equipType, combat values, weight and containerObject are left as they
        /// were.
        /// </summary>
        public override void ResetObject()
        {
            base.ResetObject();
            itemId = ItemId.None;
            itemType = ItemType.Default;
            isLightSource = false;
            isEquipped = false;
            isLit = false;
            uniqueId = string.Empty;
        }

        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            // All item data lives under the "Item" key. ID is resolved through CollectionManager,
            // and TYPE is parsed into ItemType.
            JsonObject itemObject = json.GetObject("Item");
            itemId = CollectionManager.Find<ItemId>(itemObject.GetStringValue("ID"));
            itemType = itemObject.GetStringValue("TYPE").ToEnum<ItemType>();
            // equipType starts empty and only equippable items gain flags. EQUIP_TYPE is split on
            // commas and spaces, so "Visible, Overlay" yields ["Visible", "Overlay"] for
            // EquipTypeUtility.Add.
            equipType = EquipType.Empty;

            if (itemType == ItemType.Equippable)
            {
                var types = itemObject.GetStringValue("EQUIP_TYPE").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                equipType |= EquipTypeUtility.Add(equipType, types);
            }

            // A missing COMBAT_EFFECT defaults to None and a missing EFFECT_AMOUNT to 0. The
            // amount is read as an integer into the float field.
            combatEffect = itemObject.GetStringValue("COMBAT_EFFECT", ItemCombatEffect.None.ToString()).ToEnum<ItemCombatEffect>();
            combatAmount = itemObject.GetIntValue("EFFECT_AMOUNT", 0);

            combatMessage = itemObject.GetStringValue("EFFECT_MESSAGE", string.Empty);
            combatMessageReverse = itemObject.GetStringValue("REVERSE_EFFECT_MESSAGE", string.Empty);

            // The flags are written straight to the fields. Equip is not called, so model layers
            // and the HUD overlay are not updated here.
            isLightSource = itemObject.GetBoolValue("LIGHT");
            isEquipped = itemObject.GetBoolValue("EQUIPPED");
            isLit = itemObject.GetBoolValue("LIT");
        }

        /// <summary>
        /// Writes the same keys FromJson reads, nested under "Item" in the base object's JSON. ID
        /// is taken from ItemId.name.
        /// </summary>
        public override JsonObject ToJson()
        {
            JsonObject result = base.ToJson();

            JsonObject itemObject = new JsonObject();
            itemObject.Add("ID", ItemId.name);
            itemObject.Add("TYPE", itemType.ToString());
            itemObject.Add("EQUIP_TYPE", equipType.ToString());
            itemObject.Add("COMBAT_EFFECT", combatEffect.ToString());
            itemObject.Add("EFFECT_AMOUNT", combatAmount);
            itemObject.Add("EFFECT_MESSAGE", combatMessage);
            itemObject.Add("REVERSE_EFFECT_MESSAGE", combatMessageReverse);
            itemObject.Add("LIGHT", isLightSource);
            itemObject.Add("LIT", isLit);
            itemObject.Add("EQUIPPED", isEquipped);

            result.Add("Item", itemObject);

            return result;
        }

        #endregion
    }
}
