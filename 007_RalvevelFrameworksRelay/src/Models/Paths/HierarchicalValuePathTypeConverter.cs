using System;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Paths
{
    /// <summary>
    /// Converts HierarchicalValuePath to and from the text form "key;path".
    /// </summary>
    public class HierarchicalValuePathTypeConverter : TextGenericTypeConverter<HierarchicalValuePath>
    {
        protected override HierarchicalValuePath ConvertGenericFromText(string stringValue)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                // Splits at the last semicolon, so the key may contain semicolons but the path may
                // not: "a;b;c" gives key "a;b" and path "c". Text with no semicolon, or empty
                // text, yields null.
                int index = stringValue.LastIndexOf(';');
                if (index != -1)
                {
                    int length = stringValue.Length;
                    return new HierarchicalValuePath(
                        stringValue.Substring(0, index),
                        (index == (length - 1)) ? string.Empty : stringValue.Substring(index + 1));
                }
            }
            return null;
        }

        protected override string ConvertGenericToText(HierarchicalValuePath value)
        {
            // A null path is written as nothing after the semicolon, which reads back as an empty
            // path.
            return value.Key + ';' + value.Binding.Path;
        }
    }
}
