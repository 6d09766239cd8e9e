/*
 * A rotating dial built on Switch. Move with a direction steps the position by one, and the Index
 * setter wraps it at either end and stores it in the session. RefreshRotationOutput records the
 * previous and current directions, and RefreshRotation turns off the previous direction's flags
 * before turning on the current one's. The printed text joins the old position's inactive output
 * with the new position's active output. A move without a direction asks which way and hands the
 * verb to SetParserInfo. All other verbs go to the base handling.
 */
using FendaTo.Common;
using System;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class DialSwitch : Switch
    {
        public string RotateClockwise()
        {
            return RefreshRotationOutput(1);
        }

        public string RotateCounterclockwise()
        {
            return RefreshRotationOutput(-1);
        }

        private string RefreshRotationOutput(int amount)
        {
            previousDirection = directions[Index];
            // Example: with three directions at index 2, adding 1 wraps Index to 0.
            Index += amount;
            currentDirection = directions[Index];
            RefreshRotation();
            // Example: inactive "The light fades" followed by active "A hum starts" gives "The
            // light fades\nA hum starts". An empty inactive output leaves only the active text.
            return (previousDirection.inactiveOutput.IsNullOrEmpty() ? string.Empty : previousDirection.inactiveOutput + "\n") + currentDirection.activeOutput;
        }

        private void RefreshRotation()
        {
            // Clearing comes before setting, so an id listed in both directions ends up true.
            foreach (var id in previousDirection.activeIds)
            {
                Session.SetBool(id.name, false);
            }
            foreach (var id in currentDirection.activeIds)
            {
                Session.SetBool(id.name, true);
            }
        }

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter, bool showName)
        {
            string output = string.Empty;
            switch (verb.verb)
            {
                case VerbType.Move:
                    if (sentence.direction != null)
                    {
                        switch (sentence.direction.direction)
                        {
                            case DirectionType.Right:
                            case DirectionType.Clockwise:
                                output = RotateClockwise();
                                break;

                            case DirectionType.Left:
                            case DirectionType.Counterclockwise:
                                output = RotateCounterclockwise();
                                break;

                            default:
                                // The refusal still goes through the shared output path below,
                                // which also raises the success event.
                                Parser.StopParser(false);
                                output = string.Format("The dial will not {0} that way.", sentence.verb.word.ToLower());
                                break;
                        }
                    }
                    else
                    {
                        Parser.OutputResult(string.Format("Which way would you like to {0} the {1}?", sentence.verb.word.ToLower(), Name), true);
                        Parser.StopParser(false);

                        // Returning here skips the output and the success event until the
                        // direction is supplied.
                        StartCoroutine(SetParserInfo(this, sentence.verb, false));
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
            // Listeners such as DialGIListener react to this event to refresh visuals from the new
            // flags.
            OnVerbSuccess(this, verb);

            if (spaceAfter && verb.destroyAfter)
            {
                Destroy(gameObject);
            }
        }
    }
}
