/*
 * Converts ranges to and from text. The overrides pass the work to the static FromString and
 * ToString, which other code can call directly. FromString first trims the text, then checks for
 * "∞", then for a one-character prefix, and only then splits on ';'. ToString writes a symmetrical
 * range without its "±", so "±5" comes back as "5", which still parses to the same kind of range.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;

namespace Ralvevel.Frameworks.Relay.Models.Ranges
{
    /// <summary>
    /// Записи: "min;max" (Normal), "v" или "±v" (Symmetrical), "∞" (Full), ">v" (Greater),
    /// "&lt;v" (Lesser). Неверная запись даёт null.
    /// </summary>
    public class RangeTypeConverter : TextGenericTypeConverter<Range>
    {
        protected override Range ConvertGenericFromText(string stringValue)
        {
            return FromString(stringValue);
        }

        protected override string ConvertGenericToText(Range value)
        {
            return ToString(value);
        }

        public static Range FromString(string stringValue)
        {
            // Null or "" gives null before anything else is tried.
            if (string.IsNullOrEmpty(stringValue))
                return null;

            stringValue = stringValue.Trim();
            if (stringValue == "∞")
                return Range.Full();

            double value;
            switch (stringValue[0])
            {
                case '±':
                    // For example, "±5" gives Symmetrical(5). If the number fails to parse the
                    // result is null, with no fall-through to the ';' split, so "<1;2" gives null.
                    return ConvertionHelper.TryConvert(stringValue.Substring(1), out value) ? Range.Symmetrical(value) : null;
                case '>':
                    return ConvertionHelper.TryConvert(stringValue.Substring(1), out value) ? Range.Greater(value) : null;
                case '<':
                    return ConvertionHelper.TryConvert(stringValue.Substring(1), out value) ? Range.Lesser(value) : null;
            }

            string[] values = stringValue.Split(';');
            double min, max;
            // A bare number with no prefix and no ';' is symmetrical as well: "5" is read the same
            // as "±5".
            if (values.Length == 1)
                return ConvertionHelper.TryConvert(stringValue, out value) ? Range.Symmetrical(value) : null;
            // For example, "1;7" gives Normal(1, 7). Three or more parts, or either number failing
            // to parse, gives null. The order of min and max is not checked.
            if (values.Length == 2 && ConvertionHelper.TryConvert(values[0], out min) && ConvertionHelper.TryConvert(values[1], out max))
                return Range.Normal(min, max);
            return null;
        }

        public static string ToString(Range value)
        {
            // value must be non-null, since its Type is read directly.
            switch (value.Type)
            {
                case RangeType.Full:
                    return "∞";
                case RangeType.Symmetrical:
                    return ConvertionHelper.ConvertToString(value.Max);
                case RangeType.Greater:
                    return ">" + ConvertionHelper.ConvertToString(value.Min);
                case RangeType.Lesser:
                    return "<" + ConvertionHelper.ConvertToString(value.Max);
                // Normal, and any other type not listed above, is written as "min;max".
                default:
                    return ConvertionHelper.ConvertToString(value.Min) + ";" + ConvertionHelper.ConvertToString(value.Max);
            }
        }
    }
}
