/*
 * Converts one input contact to and from text with four semicolon-separated fields. The fields are
 * the number (with a leading '!' for a contact that is not normally open), the type as an integer,
 * TRun and TLength.
 */
using System;
using System.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
    public class InContactTypeConverter : TextGenericTypeConverter<InContact>
    {
        #region TextGenericTypeConverter<InContact> Members

        protected override InContact ConvertGenericFromText(string stringValue)
        {
           string[] items = stringValue.Split(';');

           // Any other field count gives null. For example, "!3;1;10;200" gives contact 3, not
           // normally open, type 1, TRun 10 and TLength 200.
           if (items.Length == 4)
           {
               // The '!' is checked at the start of the whole string, which is the start of the
               // first field. It is stripped before the number is parsed.
               bool normalOpen = !stringValue.StartsWith("!", StringComparison.Ordinal);

               int number = 0;
               int inContactType = 0;
               double tRun = 0;
               double tLength = 0;

               if (ConvertionHelper.TryConvert(items[0].Substring(normalOpen ? 0 : 1), out number) &&
                   ConvertionHelper.TryConvert(items[1], out inContactType) &&
                   ConvertionHelper.TryConvert(items[2], out tRun) &&
                   ConvertionHelper.TryConvert(items[3], out tLength))
               {
                   // The constructor raises a number below 1 to 1. The type integer is cast to the
                   // enum as it stands.
                   return new InContact(number, normalOpen, (InContactType)inContactType, tRun, tLength);
               }
           }

            return null;
        }

        protected override string ConvertGenericToText(InContact value)
        {
            // Writes the fields in the same order, and with the same '!' prefix, that the parser
            // reads.
            return StringHelper.Join(
                ";",
                StringHelper.Format("{0}{1}", value.NormalOpen ? "" : "!", value.Number),
                    (int)value.Type,
                    value.TRun,
                    value.TLength);
        }

        #endregion
    }
}
