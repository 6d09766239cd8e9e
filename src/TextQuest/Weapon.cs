/*
 * Adds a weapon type and a list of attack words to an item. ResetObject clears both after the base
 * reset. FromJson reads them from a "Weapon" object after the base item data has been loaded.
 */
#region Using Statements

using System.Collections.Generic;

using UnityEngine;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    public class Weapon : Item
    {
        #region Fields

        public WeaponType weaponType;

        public List<string> attackWords = new List<string>();

        #endregion

        #region Methods

        public override void ResetObject()
        {
            base.ResetObject();
            weaponType = WeaponType.None;
            attackWords.Clear();
        }

        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            JsonObject weaponObject = json.GetObject("Weapon");
            JsonArray attackArray = weaponObject.GetArray("ATTACK_MESSAGES");

            weaponType = (weaponObject.GetStringValue("TYPE")).ToEnum<WeaponType>();
            // The list is replaced by the array's string values, not appended to.
            attackWords = attackArray.RawStringValues;
        }

        #endregion
    }
}
