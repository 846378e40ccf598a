using System;

namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class DoubleExtensions
    {
        /// <summary>
        /// Determines whether specified doubles are equal within given tolerance.
        /// </summary>
        /// <param name="d1">This value.</param>
        /// <param name="d2">The other value.</param>
        /// <param name="tolerance">Acceptable difference between these values.</param>
        /// <returns><code>true</code> when areEqual, otherwise <code>false</code>.</returns>
        public static bool IsAlmostEqual(this double d1, double d2, double tolerance = 1e-06)
        {
            // The tolerance is absolute. For example, 1.0000005 and 1.0 differ by 5e-7 and count
            // as equal. NaN on either side gives false.
            return Math.Abs(d1 - d2) <= tolerance;
        }
    }
}
