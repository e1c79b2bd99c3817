using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public static class UnitableHelper
    {
        /// <summary>
        /// Sets the user access of the items: true - the user edits them, false - the user sees them,
        /// null - hidden from the user. The first argument is either that value (bool or null) or,
        /// when it is a unit itself, the first of the items, which then all become editable.
        /// </summary>
        public static void SetIsEditable(object value, params IUnitable[] items)
        {
            var first = value as IUnitable;
            if (first != null)
                first.SetIsEditable(true);

            foreach (var item in items)
                if (item != null)
                    item.SetIsEditable(first != null ? true : (bool?)value);
        }

        /// <summary>
        /// Sets the user access of the item (editable by default).
        /// </summary>
        public static void SetIsEditable(this IUnitable item, bool? value = true)
        {
            item.IsEditable.Data = value;
        }

        /// <summary>
        /// The item is active and not hidden from the user.
        /// </summary>
        public static bool HasUserAccess(IUnitable item)
        {
            return item != null && item.IsActive && item.IsEditable.ValueOut.Data.HasValue;
        }

        /// <summary>
        /// All nodes of type T below the context (depth first).
        /// </summary>
        public static IEnumerable<T> EnumerateContainers<T>(INode context, bool includeContext) where T : class
        {
            var node = context as Node;
            if (node == null)
                yield break;

            if (includeContext && node is T)
                yield return node as T;

            foreach (Node child in node)
                foreach (var item in EnumerateContainers<T>(child, true))
                    yield return item;
        }

        /// <summary>
        /// The nearest nodes of type T below the context: the search does not go below a found node
        /// unless isDeep is set.
        /// </summary>
        public static IEnumerable<T> EnumerateClosestContainers<T>(INode context, bool includeContext, bool isDeep) where T : class
        {
            var node = context as Node;
            if (node == null)
                yield break;

            if (includeContext && node is T)
            {
                yield return node as T;
                if (!isDeep)
                    yield break;
            }

            foreach (Node child in node)
                foreach (var item in EnumerateClosestContainers<T>(child, true, isDeep))
                    yield return item;
        }
    }
}
