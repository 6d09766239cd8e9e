/*
 * Lets an item refuse one verb, verbId (Read by default), unless the hero's appearance equals
 * role. In that case the rejection text is printed with OBJECTNAME replaced by the item's name,
 * and the parser stops. Every other verb, and the matching verb when the appearance fits, goes to
 * Item.DoVerb unchanged.
 */
#region Using Statements

using UnityEngine;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    public class AppearanceItem : Item
    {
        #region Fields

        public AppearanceIds role;

        public VerbType verbId = VerbType.Read;

        public string rejection = string.Empty;

        #endregion

        #region Methods

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter = true, bool showName = false)
        {
            if (verb.verb == verbId)
            {
                if (Global.Hero.Appearance == this.role)
                {
                    base.DoVerb(sentence, verb, action, spaceAfter, showName);
                }
                else
                {
                    Parser.OutputResult(rejection.Replace("OBJECTNAME", this.Name), spaceAfter);
                    Parser.StopParser();
                }
            }
            else
            {
                base.DoVerb(sentence, verb, action, spaceAfter, showName);
            }
        }
        #endregion
    }
}
