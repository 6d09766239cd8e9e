/*
 * Makes a light source an item whose lit state drives a Light component, a lit/unlit sprite and
 * the isLightSource flag together through the IsLit setter. DoVerb handles the Light and
 * Extinguish verbs itself. After one of them, unless the success effect is Text_Only, it goes on
 * to the lantern's own pickup, drop, equip and unequip handling. Listed-item verbs and other
 * effects go to Item.DoVerb. Unequip puts out a lit lantern before the base unequip, printing its
 * own line.
 */
#region Using Statements

using UnityEngine;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    [AddComponentMenu("Text Quest/Interactions/Lantern")]
    public class Lantern : Item
    {
        /// <summary>
        /// Optional: every use is guarded by a Unity null check, so a lantern without a Light still
        /// works.
        /// </summary>
        public Light lightSource;

        public Sprite unlitSprite;

        public Sprite litSprite;

        /// <summary>
        /// The setter keeps four things in step. isLit and isLightSource both take the value, so an
        /// unlit lantern does not count as a light source. The Light is enabled or disabled, and
        /// the sprite module shows litSprite or unlitSprite.
        /// </summary>
        public override bool IsLit
        {
            get
            {
                return isLit;
            }
            set
            {
                isLit = value;

                isLightSource = value;

                if (lightSource)
                    lightSource.enabled = value;

                GetModule<SpriteModule>().Sprite = value ? litSprite : unlitSprite;
            }
        }

        /// <summary>
        /// Switches first on the verb type and then, in the default branch, on verb.successEffect
        /// rather than the action argument. Paths that reach the end share Item's output tail.
        /// </summary>
        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter, bool showName = false)
        {
            string output = string.Empty;

            switch (verb.verb)
            {
                case VerbType.Light:
                    {
                        // Lighting needs the lantern equipped; being carried is not checked here.
                        if (IsEquipped)
                        {
                            if (IsLit)
                            {
                                Parser.OutputResult("The " + Name + " is already lit.");
                                Parser.StopParser();
                                return;
                            }
                            else
                            {
                                IsLit = true;
                                output = verb.Output;
                            }
                        }
                        else
                        {
                            Parser.OutputResult("Best equip the " + Name + " before lighting it.");
                            Parser.StopParser();
                            return;
                        }

                        // Under Text_Only the verb ends after lighting. Any other success effect
                        // continues into the default branch, and a failure there returns after the
                        // lantern has already been lit.
                        if (verb.successEffect == SuccessEffectId.Text_Only)
                            break;
                    }
                    goto default;
                case VerbType.Extinguish:
                    {
                        // Extinguishing checks only the lit state, with no equip or inventory
                        // test.
                        if (!IsLit)
                        {
                            Parser.OutputResult("The " + Name + " is not lit.");
                            Parser.StopParser();
                            return;
                        }
                        else
                        {
                            IsLit = false;
                            output = verb.Output;
                        }

                        // As with lighting, any success effect other than Text_Only runs after the
                        // lantern has been put out.
                        if (verb.successEffect == SuccessEffectId.Text_Only)
                            break;
                    }
                    goto default;
                default:
                    {
                        switch (verb.successEffect)
                        {
                            case SuccessEffectId.Add_To_Inventory:
                                // An empty items list means this lantern itself is picked up; a
                                // non-empty list is handled by Item.DoVerb.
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
                                        // The model is hidden and the light switched off before
                                        // the inventory takes the lantern.
                                        Model.SetActive(false);
                                        // Unlike the IsLit setter, isLit is left unchanged.
                                        if (lightSource)
                                            lightSource.enabled = false;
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

                                    // An equipped lantern is unequipped through the inventory
                                    // before DropItem.
                                    if (IsEquipped)
                                        Global.Get<Inventory>().UnequipItem();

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
                                    // The output is a fixed "Equipped <Name>." unless a word check
                                    // replaces it.
                                    Global.Get<Inventory>().EquipItem(this);
                                    output = "Equipped " + Name + ".";
                                }
                                else
                                {
                                    Parser.OutputResult("You already have the " + Name + " equipped.");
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

                                if (IsEquipped)
                                {
                                    // Unequipping passes null to Inventory.EquipItem instead of
                                    // calling UnequipItem.
                                    Global.Get<Inventory>().EquipItem(null);
                                    output = verb.Output;
                                }
                                else
                                {
                                    Parser.OutputResult("You don't have the " + this.Name + " equipped.");
                                    Parser.StopParser();
                                    return;
                                }
                                break;
                            default:

                                // Every other success effect is handled by Item.DoVerb, with the
                                // action argument as given.
                                base.DoVerb(sentence, verb, action, spaceAfter, showName);
                                return;
                        }
                    }
                    break;
            }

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

            // An empty word-check output, or a branch that set none, falls back to verb.Output
            // before the optional name prefix and OBJECTNAME substitution.
            output = !string.IsNullOrEmpty(output) ? output : verb.Output;

            output = showName ? Name + ": " + output : output;

            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);

            Parser.ResetParser();

            OnVerbSuccess(this, verb);

            // Only when spaceAfter and destroyAfter are both true is the lantern removed from the
            // inventory and recycled to the pool.
            if (spaceAfter && verb.destroyAfter)
            {
                CachedInventory.RemoveItemFromInventory(this, false, false);
                PoolManager.Recycle(gameObject);
            }
        }

        /// <summary>
        /// A lit lantern is put out first, printing "Extinguished &lt;Name&gt;." with no trailing
        /// space. The base Unequip then always receives "Unequipped OBJECTNAME" and its own default
        /// spaceAfter, whatever arguments were passed here.
        /// </summary>
        public override void Unequip(string message = "Unequipped OBJECTNAME.", bool spaceAfter = false)
        {
            if (IsLit)
            {
                IsLit = false;
                Parser.OutputResult("Extinguished " + Name + ".", false);
            }
            base.Unequip("Unequipped OBJECTNAME");
        }
    }
}
