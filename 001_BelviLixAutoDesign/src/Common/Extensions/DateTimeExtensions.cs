using System;

namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// Determines whether specified times are equal within given tolerance.
        /// </summary>
        /// <param name="time">This time.</param>
        /// <param name="other">The other time.</param>
        /// <param name="tolerance">Time span, which denotes acceptable difference between these times.</param>
        /// <returns><code>true</code> when areEqual, otherwise <code>false</code>.</returns>
        public static bool IsAlmostEqual(this DateTime time, DateTime other, TimeSpan tolerance)
        {
            // Subtracting the earlier time from the later keeps the span non-negative. For
            // example, 10:00:05 against 10:00:00 with 5 s tolerance counts as equal. Kind is
            // ignored.
            var difference = (time >= other) ? time - other : other - time;
            return difference <= tolerance;
        }
    }
}
