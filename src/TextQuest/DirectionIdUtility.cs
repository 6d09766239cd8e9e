using System;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Treats DirectionType values as masks of several directions.
    /// </summary>
    public static class DirectionIdUtility
    {
        /// <summary>
        /// True when every direction of direction is in mask; None is never contained.
        /// </summary>
        public static bool Contains(DirectionType mask, DirectionType direction)
        {
            return direction != DirectionType.None && mask.Contains(direction);
        }

        public static DirectionType Add(DirectionType mask, DirectionType directions)
        {
            return mask | directions;
        }

        /// <summary>
        /// Reads a direction name such as "Up" in any letter case; unknown names give None.
        /// </summary>
        public static DirectionType ToMask(string name)
        {
            DirectionType direction;
            return Enum.TryParse(name, true, out direction) ? direction : DirectionType.None;
        }
    }
}
