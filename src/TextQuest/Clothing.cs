/*
 * Specialises Item for wearable objects. Picking up, dropping, wearing and taking off use the
 * inventory's clothing calls, EquipClothes and UnequipClothes, instead of the item calls. Verbs
 * that grant or drop listed items, and every other success effect, go to Item.DoVerb. IsLit can
 * only be true while GetComponentInChildren finds a Light. A successful path ends in the same tail
 * as Item: word checks, OBJECTNAME substitution, parser reset, OnVerbSuccess and optional
 * destruction.
 */
#region Using Statements

using UnityEngine;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    public class Clothing : Item
    {
        #region Variables

        public AppearanceIds clothingId;

        #endregion

        #region Properties

        /// <summary>
        /// Ties the lit flag to the presence of a Light found through GetComponentInChildren. The
        /// getter reports false when none is found, whatever isLit holds. The setter ignores
        /// assignments when there is no Light, or when the value is unchanged.
        /// </summary>
        public override bool IsLit
        {
            get
            {
                if (GetComponentInChildren<Light>() == null)
                {
                    return false;
                }
                return isLit;
            }
            set
            {
                if (isLit != value)
                {
                    if (GetComponentInChildren<Light>() != null)
                        isLit = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Switches on verb.successEffect, not on the action argument. The action argument only
        /// reaches Item.DoVerb on the forwarding paths. Failures print a message, stop the parser
        /// and return before the shared tail.
        /// </summary>
        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false)
        {
            string output = string.Empty;

            switch (verb.successEffect)
            {
                case SuccessEffectId.Add_To_Inventory:
                    // An empty verb.items list means the verb acts on this clothing itself. A
                    // non-empty list means the verb hands out listed items, which Item.DoVerb
                    // handles.
                    if (verb.items.Count == 0)
                    {
                        if (IsInInventory)
                        {
                            Parser.OutputResult("The " + Name + " is already in your inventory.");
                            Parser.StopParser();
                            return;
                        }

                        if (CachedInventory.CanCarryItem(this))
                        {
                            // The world model is hidden before the inventory takes the clothing.
                            Model.SetActive(false);
                            CachedInventory.ObtainItem(this);
                            output = verb.Output;
                        }
                        else
                        {
                            // The message depends on the reason CanCarryItem refused: a full
                            // inventory or too much weight.
                            Parser.OutputResult((CachedInventory.InventoryFull ? "Your inventory is full! You will have to drop something to pick up the OBJECTNAME." : "You are overburdened! You will have to drop something to pick up the OBJECTNAME.").Replace("OBJECTNAME", Name));
                            Parser.StopParser();
                            return;
                        }
                    }
                    else
                    {
                        base.DoVerb(sentence, verb, action, spaceAfter, showName);
                        return;
                    }
                    break;
                case SuccessEffectId.Remove_From_Inventory:
                    if (verb.items.Count == 0)
                    {
                        if (!IsInInventory)
                        {
                            Parser.OutputResult("The " + Name + " isn't in your inventory.");
                            Parser.StopParser();
                            return;
                        }

                        // Worn clothing is put out if lit, then taken off through UnequipClothes
                        // before DropItem runs, so the drop never happens while it is still worn.
                        if (IsEquipped)
                        {
                            if (IsLit)
                                IsLit = false;
                            Global.Get<Inventory>().UnequipClothes();
                        }
                        CachedInventory.DropItem(itemId);
                        output = verb.Output;
                    }
                    else
                    {
                        base.DoVerb(sentence, verb, action, spaceAfter, showName);
                        return;
                    }
                    break;
                case SuccessEffectId.Equip:
                    if (!IsInInventory)
                    {
                        Parser.OutputResult("The " + Name + " isn't in your inventory.");
                        Parser.StopParser();
                        return;
                    }

                    if (!IsEquipped)
                    {
                        Global.Get<Inventory>().EquipClothes(this);
                        // If the verb has no output text, the fallback is "Wearing <Name>.", e.g.
                        // "Wearing Cloak.".
                        output = !string.IsNullOrEmpty(verb.Output) ? verb.Output : "Wearing " + Name + ".";
                    }
                    else
                    {
                        Parser.OutputResult("You are already wearing the " + Name + ".");
                        Parser.StopParser();
                        return;
                    }
                    break;
                case SuccessEffectId.Unequip:
                    if (!IsInInventory)
                    {
                        Parser.OutputResult("The " + Name + " isn't in your inventory.");
                        Parser.StopParser();
                        return;
                    }

                    // Taking off mirrors dropping: a lit piece is put out before UnequipClothes is
                    // called.
                    if (IsEquipped)
                    {
                        if (IsLit)
                            IsLit = false;
                        Global.Get<Inventory>().UnequipClothes();
                        output = verb.Output;
                    }
                    else
                    {
                        Parser.OutputResult("You aren't wearing the " + this.Name + ".");
                        Parser.StopParser();
                        return;
                    }
                    break;
                default:

                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                    return;
            }

            // With no word checks, an empty output takes verb.Output. Otherwise the first check
            // whose word matches the typed verb, ignoring case, replaces the output. For example,
            // a check {"don", "You don the OBJECTNAME."} fires for "DON".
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

            // Covers a matching word check whose own output is empty.
            output = !string.IsNullOrEmpty(output) ? output : verb.Output;

            // showName prefixes the name, e.g. "Cloak: Worn.", before OBJECTNAME is replaced.
            output = showName ? Name + ": " + output : output;

            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);

            // The parser is reset before OnVerbSuccess, so success handlers run with a reset
            // parser.
            Parser.ResetParser();

            OnVerbSuccess(this, verb);

            // Destruction needs both spaceAfter and destroyAfter. The clothing is removed from the
            // inventory and its GameObject is returned to the pool. With spaceAfter false it
            // survives even when destroyAfter is set.
            if (spaceAfter && verb.destroyAfter)
            {
                CachedInventory.RemoveItemFromInventory(this, false, false);
                PoolManager.Recycle(gameObject);
            }
        }
        #endregion
    }
}
