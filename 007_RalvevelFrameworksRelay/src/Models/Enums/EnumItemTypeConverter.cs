/*
 * Converts an EnumItem to and from text: reading wraps the whole string in a new EnumItem, and
 * writing returns the item's Id.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Enums
{
    public class EnumItemTypeConverter:TextGenericTypeConverter<EnumItem>
    {
        protected override EnumItem ConvertGenericFromText(string stringValue)
        {
            return new EnumItem(stringValue);
        }

        protected override string ConvertGenericToText(EnumItem value)
        {
            return value.Id;
        }
    }
}
