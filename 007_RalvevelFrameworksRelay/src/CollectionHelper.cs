using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvevel.Frameworks.Relay
{
    public static class CollectionHelper
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// Splits the part of the text from start to end (both included) by the separator.
        /// </summary>
        public static List<string> Split(string value, char separator, int start, int end)
        {
            return end < start ? new List<string>() : value.Substring(start, end - start + 1).Split(separator).ToList();
        }

        /// <summary>
        /// Same length and equal items in the same order; two nulls are equal.
        /// </summary>
        public static bool ArraysEqual<T>(this T[] a, T[] b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null || a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (!Equals(a[i], b[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Items while they meet the condition; with inclusive the first item that does not meet it
        /// is taken too. For sorted values [-3, -1, 2] and "v &lt;= 0" it gives [-3, -1].
        /// </summary>
        public static IEnumerable<T> TakeUntil<T>(this IEnumerable<T> items, Func<T, bool> predicate, bool inclusive = true)
        {
            foreach (var item in items)
            {
                if (!predicate(item))
                {
                    if (inclusive)
                        yield return item;
                    yield break;
                }
                yield return item;
            }
        }

        /// <summary>
        /// The rest after the items that meet the condition: for [-3, -1, 2] and "v &lt;= 0" it gives [2].
        /// </summary>
        public static IEnumerable<T> SkipUntil<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.SkipWhile(predicate);
        }

        public static void InsertRange<T>(this IList<T> list, int index, IEnumerable<T> items)
        {
            foreach (var item in items)
                list.Insert(index++, item);
        }

        public static bool IsFalse(this bool value)
        {
            return !value;
        }

        public static bool IsZero(this int value)
        {
            return value == 0;
        }
    }
}
