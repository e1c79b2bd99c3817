/*
 * Converts a characteristic group to and from semicolon-separated text. Reading splits the text
 * into ids. Writing joins the container ids of the items picked by the selection flag.
 */
using System;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    public class CharacteristicGroupTypeConverter : TextGenericTypeConverter<CharacteristicGroup>
    {
        protected override CharacteristicGroup ConvertGenericFromText(string stringValue)
        {
            // Null or empty text builds the group from null. Otherwise empty segments are dropped,
            // so "a;;b;" gives the two ids "a" and "b".
            return new CharacteristicGroup(string.IsNullOrEmpty(stringValue) ? null : stringValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        protected override string ConvertGenericToText(CharacteristicGroup value)
        {
            int valueCount = value.Count;
            if (valueCount == 0)
                return string.Empty;

            List<string> result = new List<string>();
            for (int i = 0; i < valueCount; i++)
            {
                CharacteristicGroupItem item = value[i];
                // The XOR with the class-level InvertSelection flag decides which items are
                // written. When the flag is false, selected items are written; when it is true,
                // unselected items are written. Items without a container are skipped either way.
                if (CharacteristicGroup.InvertSelection ^ item.IsSelected)
                {
                    if (item.Container != null)
                        result.Add(item.Container.Id);
                }
            }
            return string.Join(";", result);
        }
    }
}
