/*
 * Handles the Climb verb for an interactive object and passes every other verb to the base class.
 * A climb with no direction prompts the player and hands the pending verb back to the parser.
 * Otherwise the first ClimbInfo whose direction matches either loads another level or moves the
 * hero to a point in this scene. The ClimbInfo list is filled from the JSON "Climbable" array and
 * emptied on reset.
 */
using FendaTo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest {
    public class ClimbableObject : InteractiveObject {
        public float climbTime = 1f;

        public List<AudioClip> climbSFX = new List<AudioClip>();
        public List<ClimbInfo> climbableDirections = new List<ClimbInfo>();

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false) {
            string output = string.Empty;

            switch (verb.verb) {
                case VerbType.Climb:
                    if (sentence.direction == null) {
                        Parser.OutputResult("Which direction would you like to climb?");
                        Parser.StopParser();
                        // Returning here skips output, sound and OnVerbSuccess for this attempt.
                        StartCoroutine(SetParserInfo(this, sentence.verb));

                        return;
                    } else {
                        bool moveOn = true;

                        // DirectionIdUtility.Contains tests the spoken direction against each
                        // entry, and the first match in list order wins.
                        ClimbInfo targetDirection = climbableDirections.FirstOrDefault(cd => DirectionIdUtility.Contains(sentence.direction.direction, cd.direction));

                        if (targetDirection == null) {
                            output = "You can't climb the OBJECTNAME in that direction.";
                        } else {
                            output = "Climbing " + targetDirection.direction.ToString().ToLower() + ".";

                            // No target level means a move within the scene. The hero moves only
                            // if some entry with another direction has a point no farther away
                            // than the chosen one. Example: the top point is 5 units away and the
                            // bottom point is 0.5, so climbing up proceeds; standing at the top,
                            // the distances are 0.5 and 5, so alreadyInPlace is shown instead.
                            // Entries without a point report -1 and always qualify.
                            if (targetDirection.targetLevel == LevelId.None) {
                                ClimbInfo nextTarget = climbableDirections.FirstOrDefault(cd => cd.PlayerDistance <= targetDirection.PlayerDistance && cd.direction != targetDirection.direction);

                                if (nextTarget != null) {
                                    Global.MoveHero(targetDirection.targetPoint, climbTime);
                                } else {
                                    output = targetDirection.alreadyInPlace;
                                    moveOn = false;
                                }
                            } else {
                                TextQuestSceneLoader.LoadScene(targetDirection.targetLevel, targetDirection.targetSpawn);
                            }
                        }

                        // moveOn is cleared only in the already-there case, so a sound plays for a
                        // move, for a level load and for an unmatched direction.
                        if (moveOn && climbSFX.Count > 0) {
                            Global.Hero.GetComponent<AudioSource>().PlayOneShot(climbSFX[UnityEngine.Random.Range(0, climbSFX.Count)]);
                        }

                        // With no word checks, the climb message is kept. Otherwise a word check
                        // whose word equals the typed verb, ignoring case, replaces it; an empty
                        // result falls back to verb.Output below.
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
                        OnVerbSuccess(this, verb);

                        // The object is destroyed only when both spaceAfter and the verb's
                        // destroyAfter are set.
                        if (spaceAfter && verb.destroyAfter) {
                            Destroy(gameObject);
                        }
                    }
                    break;
                default:
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);

                    break;
            }
        }

        public override void ResetObject() {
            base.ResetObject();

            // Reset empties the list, while FromJson only appends to it, so calling FromJson again
            // without a reset adds duplicate entries.
            climbableDirections.Clear();
        }

        public override void FromJson(JsonObject json) {
            base.FromJson(json);

            JsonArray array = json.GetArray("Climbable");

            foreach (var jsonObj in array.ObjectValues) {
                climbableDirections.Add(new ClimbInfo(jsonObj));
            }
        }
    }
}
