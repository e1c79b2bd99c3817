using System;
using System.Linq;

namespace Ralvevel.Frameworks.Relay
{
    public static class AttributeHelper
    {
        /// <summary>
        /// The attribute of the type (inherited ones included), or null.
        /// </summary>
        public static T GetAttribute<T>(Type type) where T : Attribute
        {
            return type.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
        }
    }
}
