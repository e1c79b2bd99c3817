/*
 * Converts an EnumCollection to and from semicolon-separated text. Each piece is turned into an
 * EnumItem, and writing joins the items back with semicolons.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Enums
{
    public class EnumCollectionTypeConverter : TextGenericTypeConverter<EnumCollection>
    {
        protected override EnumCollection ConvertGenericFromText(string stringValue)
        {
            // Null or empty text gives an empty collection, not null.
            if (string.IsNullOrEmpty(stringValue)) return new EnumCollection();
            var data = stringValue.Split(';');
            var items = data.Select(x => x.ConvertTo<EnumItem>()).ToArray();
            // If any piece converts to null, the whole result is null rather than a partial
            // collection; "a;b" gives two items only when both convert.
            if (items.All(x => x != null))
            {
                var collection = new EnumCollection();
                items.ForEach(x => collection.Add(x));
                return collection;
            }
            else
                return null;
        }

        protected override string ConvertGenericToText(EnumCollection value) => Text.StringHelper.Join(";", value.ToArray<object>());
    }
}
