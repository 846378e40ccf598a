using System;
using System.Collections.Generic;

namespace BelviLix.AutoDesign.Common.Utils
{
    /// <summary>
    /// Compares items by the value a function picks from them, e.g. p => p.Id.
    /// </summary>
    internal class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, object> by;

        public GenericEqualityComparer(Func<T, object> by)
        {
            this.by = by;
        }

        public bool Equals(T x, T y) => object.Equals(by(x), by(y));

        public int GetHashCode(T obj) => by(obj)?.GetHashCode() ?? 0;
    }
}
