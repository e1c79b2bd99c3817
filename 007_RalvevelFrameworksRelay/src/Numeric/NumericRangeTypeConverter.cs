/*
 * Converts NumericRange to and from "min;max;step" text. Exactly three parts, each parseable as a
 * double, are required; anything else gives null.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Text;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;

namespace Ralvevel.Frameworks.Relay.Numeric
{
    public class NumericRangeTypeConverter : TextGenericTypeConverter<NumericRange>
    {
        protected override NumericRange ConvertGenericFromText(String stringValue)
        {
            String[] values = stringValue.Split(';');
            Double min, max, step;
            if (values.Length == 3 && ConvertionHelper.TryConvert(values[0], out min) && ConvertionHelper.TryConvert(values[1], out max) && ConvertionHelper.TryConvert(values[2], out step))
                return new NumericRange(min, max, step);
            return null;
        }
        protected override String ConvertGenericToText(NumericRange value)
        {
            // Writes the same order that ConvertGenericFromText reads.
            return StringHelper.Join(";", value.Min, value.Max, value.Step);
        }
    }
}
