/*
 * Reads one attribute of type TAttribute from an enum member's field by reflection, or returns
 * null when the member has none.
 */
using System;
using System.Linq;

namespace DranoVan.Tools
{
    public static class EnumExtensions
    {
      public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
      {
        Type type = value.GetType();
        string name = Enum.GetName(type, value);
        // SingleOrDefault throws if the field carries more than one attribute of TAttribute.
        return type.GetField(name)
            .GetCustomAttributes(false)
            .OfType<TAttribute>()
          .SingleOrDefault();
      }
    }
}
