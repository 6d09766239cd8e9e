/*
 * Handles the Combine_Items success effect for an interactive object and passes other effects to
 * the base class; the switch is on the action, not the verb type. When the indirect object is one
 * of the verb's required items and is found in the inventory, every item the verb lists is added
 * to the inventory. Earlier item messages are printed at once and the last becomes the final
 * reply. destroyAfter can then consume the used item and recycle this object.
 */
using FendaTo.Common;
using System;
using UnityEngine;

namespace FendaTo.TextQuest {
    public class CombinationObject : InteractiveObject {
        public GameObject[] finalParts = new GameObject[0];

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false) {
            string output = string.Empty;

            switch (action) {
                case SuccessEffectId.Combine_Items:
                    // With no item named, the player is asked for one, as an item asks.
                    if (sentence.indirectObject == null) {
                        Parser.OutputResult("What would you like to " + sentence.verb.word.ToLower() + " the " + Name + " with?");
                        Parser.StopParser();
                        StartCoroutine(SetParserInfo(this, sentence.verb, true));
                        return;
                    }
                    // Only an indirect object whose id is among the verb's required items is
                    // looked up in the inventory; a null result is treated as a refused combine.
                    var foundItem = CachedInventory.FindItem(verb.requiredItems.Find(it => it == sentence.indirectObject.Id));

                    if (foundItem == null) {
                        output = "You can't " + sentence.verb.word.ToLower() + " the " + Name + " with the " + sentence.indirectObject.Name + ".";
                    } else {
                        // Example with three items: the first two print their own output, or
                        // verb.Output if theirs is empty, at once with no trailing space, and the
                        // third's output becomes the final message printed below.
                        for (int i = 0; i < verb.items.Count; i++) {
                            // Each new item is requested from the pool under the inventory's
                            // transform before it is added.
                            var item = PoolManager.Request<Item>(Global.ItemDatabase.FindItem(verb.items[i].itemId), CachedInventory.transform);
                            CachedInventory.AddItemToInventory(item);

                            if (i < verb.items.Count - 1) {
                                if (!string.IsNullOrEmpty(verb.items[i].output)) {
                                    Parser.OutputResult(verb.items[i].output, false);
                                } else {
                                    Parser.OutputResult(verb.Output, false);
                                }
                            } else {
                                if (!string.IsNullOrEmpty(verb.items[i].output)) {
                                    output = verb.items[i].output;
                                } else {
                                    output = verb.Output;
                                }
                            }

                        }

                        // destroyAfter consumes the item used in the combine: it is removed from
                        // the inventory and returned to the pool.
                        if (verb.destroyAfter) {
                            CachedInventory.RemoveItemFromInventory(foundItem);
                            PoolManager.Recycle(foundItem.gameObject);
                        }
                    }

                    // Without word checks an empty output takes verb.Output. Otherwise a word
                    // check matching the typed verb, ignoring case, overrides whatever reply was
                    // built above, including the refusal.
                    if (verb.wordChecks.Count == 0) {
                        if (output == string.Empty) {
                            output = verb.Output;
                        }
                    } else {
                        foreach (var word in verb.wordChecks) {
                            if (word.word.ToLower() == sentence.verb.word.ToLower()) {
                                output = word.output;

                                break;
                            }
                        }
                    }

                    output = !string.IsNullOrEmpty(output) ? output : verb.Output;
                    output = showName ? Name + ": " + output : output;

                    Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);
                    Parser.ResetParser();
                    // A refused combine is no success and leaves this object.
                    if (foundItem == null) {
                        break;
                    }
                    OnVerbSuccess(this, verb);

                    // This object is recycled to the pool, not destroyed, and only when both
                    // spaceAfter and destroyAfter are set.
                    if (spaceAfter && verb.destroyAfter) {
                        PoolManager.Recycle(gameObject);
                    }
                    break;
                default:
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);

                    break;
            }
        }
    }
}
