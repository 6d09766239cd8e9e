namespace FendaTo.Common
{
    using System;
    using System.Linq;

    /// <summary>
    /// Helpers for enums. Value lists come in ascending order of the underlying value.
    /// </summary>
    public static class EnumExtensions
    {
        public static int[] GetIntValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<object>().Select(v => Convert.ToInt32(v)).ToArray();
        }

        public static string[] GetNameValues<T>() where T : struct, Enum
        {
            return Enum.GetNames(typeof(T));
        }

        /// <summary>
        /// True when every bit of flag is set in value, so a zero flag is always contained.
        /// </summary>
        public static bool Contains<T>(this T value, T flag) where T : struct, Enum
        {
            long bits = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & bits) == bits;
        }
    }
}
