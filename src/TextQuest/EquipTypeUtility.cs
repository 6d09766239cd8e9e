using System;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Treats EquipType values as masks.
    /// </summary>
    public static class EquipTypeUtility
    {
        /// <summary>
        /// True when every flag of type is in mask; Empty is never contained.
        /// </summary>
        public static bool Contains(EquipType mask, EquipType type)
        {
            return type != EquipType.Empty && mask.Contains(type);
        }

        /// <summary>
        /// Adds the flags named in names, such as "Visible" and "Overlay", in any letter case.
        /// Unknown names are skipped.
        /// </summary>
        public static EquipType Add(EquipType mask, params string[] names)
        {
            foreach (string name in names)
            {
                EquipType type;
                if (Enum.TryParse(name, true, out type)) mask |= type;
            }
            return mask;
        }
    }
}
