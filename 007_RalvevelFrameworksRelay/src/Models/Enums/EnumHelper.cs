/*
 * Returns an enum type's values sorted in ascending order of their underlying values.
 */
using System;

namespace Ralvevel.Frameworks.Relay.Models.Enums
{
    public static class EnumHelper
    {
        public static Array GetOrderedValues(Type enumType)
        {
            Array values = Enum.GetValues(enumType);
            Array.Sort(values);

            return values;
        }
    }
}
