/*
 * Lets ordered lists act as keys in hash-based collections. Two lists are equal when their counts
 * match and the items at each index are equal, and equal lists get the same hash.
 */
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.Collections.Generic
{
    /// <summary>
    /// Compares lists by their items, in order.
    /// </summary>
    public class ListComparer<T> : IEqualityComparer<IList<T>>
    {
        public bool Equals(IList<T> x, IList<T> y)
        {
            if (ReferenceEquals(x, y))
                return true;
            // A single null side, or a count mismatch, makes the lists unequal before any item is
            // compared.
            if (x == null || y == null || x.Count != y.Count)
                return false;

            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < x.Count; i++)
                if (!comparer.Equals(x[i], y[i]))
                    return false;
            return true;
        }

        public int GetHashCode(IList<T> obj)
        {
            if (obj == null)
                return 0;

            // Order matters here: items hashing to 1 then 2 give (17*31+1)*31+2 = 16370, while 2
            // then 1 give 16400.
            int hash = 17;
            var comparer = EqualityComparer<T>.Default;
            foreach (var item in obj)
                hash = hash * 31 + (item == null ? 0 : comparer.GetHashCode(item));
            return hash;
        }
    }
}
