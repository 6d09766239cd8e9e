namespace FendaTo.Common
{
    using System;

    /// <summary>
    /// Date and time helpers.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The local time now, as save files are stamped with it.
        /// </summary>
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}
