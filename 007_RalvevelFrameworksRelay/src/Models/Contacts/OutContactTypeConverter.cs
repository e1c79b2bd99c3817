/*
 * Converts an output contact to and from text made of its number, prefixed with '!' when the
 * contact is not normally open. For example, "!5" is contact 5, not normally open.
 */
using System;
using System.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
    public class OutContactTypeConverter : TextGenericTypeConverter<OutContact>
    {
        #region TextGenericTypeConverter<OutContact> Members

        protected override OutContact ConvertGenericFromText(string stringValue)
        {
            // There is no field-count check here. The whole text after an optional '!' must
            // convert to an integer, or the result is null.
            bool normalOpen = !stringValue.StartsWith("!", StringComparison.Ordinal);

            int number = 0;

            if (ConvertionHelper.TryConvert(stringValue.Substring(normalOpen ? 0 : 1), out number))
            {
                return new OutContact(number, normalOpen);
            }

            return null;
        }

        protected override string ConvertGenericToText(OutContact value)
        {
            return String.Concat(
                value.NormalOpen ? "" : "!",
                ConvertionHelper.ConvertToString(value.Number));
        }

        #endregion
    }
}
