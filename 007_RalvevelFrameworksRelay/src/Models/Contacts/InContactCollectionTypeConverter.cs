/*
 * Converts an input-contact collection to and from text in which contacts are separated by '|'.
 * Each contact's text is handled by the InContact type conversion. This format is separate from
 * the semicolon line written by ToXmlLine.
 */
using System;
using System.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
    public class InContactCollectionTypeConverter : TextGenericTypeConverter<InContactCollection>
    {
        protected override InContactCollection ConvertGenericFromText(string stringValue)
        {
            // Null or empty text gives an empty collection, not null.
            if (String.IsNullOrEmpty(stringValue))
            {
                return new InContactCollection();
            }

            string[] items = stringValue.Split(new char[] { '|' });
            InContact[] buffer = items.Select(x => ConvertionHelper.ConvertTo<InContact>(x)).ToArray();

            // All or nothing: if any item fails to convert, the result is null rather than a
            // partial collection.
            if (buffer.All(x => x != null))
            {
                var fl = new InContactCollection ();

                buffer.ForEach(x => fl.Add(x));
                
                return fl;
            }

            return null;
        }

        protected override string ConvertGenericToText(InContactCollection value)
        {
            object[] items = value.ToArray<object>();
            return StringHelper.Join("|", items);
        }
    }
}
