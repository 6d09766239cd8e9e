namespace FendaTo.Common
{
    using System;

    /// <summary>
    /// Conversions between the number types, the counterparts of the string ToInt and ToFloat.
    /// </summary>
    public static class NumberExtensions
    {
        /// <summary>
        /// Rounds to the nearest int, halves to the even one, so 2.6 gives 3 and 2.5 gives 2.
        /// </summary>
        public static int ToInt(this float value)
        {
            return (int)Math.Round(value);
        }

        public static float ToFloat(this int value)
        {
            return value;
        }
    }
}
