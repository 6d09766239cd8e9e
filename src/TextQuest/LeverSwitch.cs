/*
 * A two-state lever built on Switch. Hit, move or select with a direction in activeDirections
 * turns it on, and one in inactiveDirections turns it off; other directions and other verbs go to
 * the base handling. Its on/off state lives only in isActive, not in the session or the JSON.
 * FromJson builds both direction masks from arrays of direction names.
 */
using FendaTo.Common;
using System;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class LeverSwitch : Switch
    {
        [BitMask(typeof(DirectionType))]
        public DirectionType activeDirections;
        [BitMask(typeof(DirectionType))]
        public DirectionType inactiveDirections;

        /// <summary>
        /// Starts false and is not persisted, so the lever begins deactivated each time the object
        /// is created.
        /// </summary>
        protected bool isActive;

        #region Interaction Methods

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter, bool showName)
        {
            string output = string.Empty;
            switch (verb.verb)
            {
                case VerbType.Hit:
                case VerbType.Move:
                case VerbType.Select:

                    // A missing direction, or one found in neither mask, is left to the base
                    // handling.
                    if (sentence.direction != null &&
                        (DirectionIdUtility.Contains(activeDirections, sentence.direction.direction) ||
                        DirectionIdUtility.Contains(inactiveDirections, sentence.direction.direction)))
                    {
                        if (isActive)
                        {
                            // A direction present in both masks flips the lever on every use: it
                            // deactivates when on and activates when off.
                            if (DirectionIdUtility.Contains(inactiveDirections, sentence.direction.direction))
                            {
                                output = "The OBJECTNAME has been deactivated.";
                                isActive = false;
                                // Output data is updated only on an actual state change, not on
                                // the "already" replies.
                                verb.UpdateOutputData();
                            }
                            else
                            {
                                output = "The OBJECTNAME is already activated.";
                            }
                        }
                        else
                        {
                            if (DirectionIdUtility.Contains(activeDirections, sentence.direction.direction))
                            {
                                output = "The OBJECTNAME has been activated.";
                                isActive = true;
                                verb.UpdateOutputData();
                            }
                            else
                            {
                                output = "The OBJECTNAME is already deactivated.";
                            }
                        }
                    }
                    else
                    {
                        base.DoVerb(sentence, verb, action, spaceAfter, showName);
                        return;
                    }

                    break;

                default:
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                    return;
            }

            output = (!string.IsNullOrEmpty(output)) ? output : verb.Output;
            output = (showName) ? Name + ": " + output : output;
            Parser.OutputResult(output.Replace("OBJECTNAME", Name), spaceAfter);

            Parser.ResetParser(false);
            // Raised for the "already" replies as well as for state changes.
            OnVerbSuccess(this, verb);

            if (spaceAfter && verb.destroyAfter)
            {
                Destroy(gameObject);
            }
        }
        #endregion

        #region Overrides

        public override void ResetObject()
        {
            base.ResetObject();
            // Clearing matters because FromJson ORs names into the existing masks.
            activeDirections = DirectionType.None;
            inactiveDirections = DirectionType.None;
        }

        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            var _switch = json.GetObject("Switch (Lever)");
            var activeDirs = _switch.GetArray("ACTIVE_DIRECTIONS");
            var inactiveDirs = _switch.GetArray("INACTIVE_DIRECTIONS");

            foreach (var dir in activeDirs.RawStringValues)
            {
                // Example: ["Up", "Left"] gives the mask Up|Left; repeating a name has no further
                // effect.
                activeDirections |= DirectionIdUtility.Add(activeDirections, DirectionIdUtility.ToMask(dir));
            }
            foreach (var dir in inactiveDirs.RawStringValues)
            {
                inactiveDirections |= DirectionIdUtility.Add(inactiveDirections, DirectionIdUtility.ToMask(dir));
            }
        }
        #endregion
    }
}
