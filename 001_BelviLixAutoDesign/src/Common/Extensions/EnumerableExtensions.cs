using System.Collections.Generic;
using System.Linq;
using BelviLix.AutoDesign.Common.Utils;

namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Returns distinct elements from a sequence by using the default equality comparer.
        /// Comparer depends on the passed function parameter.
        /// </summary>
        public static IEnumerable<U> Distinct<U>(this IEnumerable<U> source, System.Func<U, object> by)
        {
            // Equality is decided on the value returned by "by". For example, p => p.Id keeps one
            // item per Id.
            return source.Distinct(new GenericEqualityComparer<U>(by));
        }
    }
}
