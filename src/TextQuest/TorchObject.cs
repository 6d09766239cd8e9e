using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// A torch lit from a light the hero carries and put out again; its fire effect follows IsLit.
    /// </summary>
    [AddComponentMenu("Text Quest/Interactions/Torch")]
    public class TorchObject : InteractiveObject
    {
        public FireEffect fire;

        private bool isLit = false;

        public bool IsLit
        {
            get { return isLit; }
            set
            {
                isLit = value;

                if (fire)
                {
                    if (value)
                        fire.Ignight();
                    else
                        fire.Extinguish();
                }
            }
        }

        /// <summary>
        /// Light and Extinguish change the flame and then give the verb's usual output and success;
        /// lighting needs a lit light source on the hero.
        /// </summary>
        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false)
        {
            switch (action)
            {
                case SuccessEffectId.Light:
                    if (IsLit)
                    {
                        Parser.OutputResult("The " + Name + " is already lit.", spaceAfter);
                        Parser.StopParser();
                        return;
                    }
                    if (!Global.Hero.HasLightSource)
                    {
                        Parser.OutputResult("You have nothing to light the " + Name + " with.", spaceAfter);
                        Parser.StopParser();
                        return;
                    }
                    IsLit = true;
                    // The flame is done; the base only gives the reply and the success.
                    action = SuccessEffectId.Text_Only;
                    break;
                case SuccessEffectId.Extinguish:
                    if (!IsLit)
                    {
                        Parser.OutputResult("The " + Name + " is not lit.", spaceAfter);
                        Parser.StopParser();
                        return;
                    }
                    IsLit = false;
                    action = SuccessEffectId.Text_Only;
                    break;
            }

            base.DoVerb(sentence, verb, action, spaceAfter, showName);
        }
    }
}
