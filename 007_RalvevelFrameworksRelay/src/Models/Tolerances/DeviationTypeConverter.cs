/*
 * Converts Deviation to and from text with an absolute part, a relative part marked by a trailing
 * percent sign, or both joined by a semicolon. Examples: "5" sets Absolute 5, "5%" sets Relative
 * 5, and "0.1;2%" sets both. Text that cannot be parsed gives null, and null or empty text gives a
 * new Deviation.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Tolerances
{
    public class DeviationTypeConverter : TextGenericTypeConverter<Deviation>
    {
        protected override Deviation ConvertGenericFromText(String stringValue)
        {
            #region Проверка

            Deviation result = new Deviation();
            if (String.IsNullOrEmpty(stringValue))
                return result;

            #endregion

            String[] values = stringValue.Split(';');
            if (values.Length == 1)
            {

                // With a single part, the percent sign is stripped before parsing and decides
                // which field receives the number.
                Boolean isPercent = stringValue.EndsWith("%", StringComparison.Ordinal);
                Double value;
                if (ConvertionHelper.TryConvert(stringValue.Substring(0, stringValue.Length - (isPercent ? 1 : 0)), out value))
                {
                    if (isPercent)
                        result.Relative = value;
                    else
                        result.Absolute = value;
                    return result;
                }
            }
            else if (values.Length == 2)
            {
                #region Типы значений

                Boolean isFirstPercent = values[0].EndsWith("%", StringComparison.Ordinal);
                Boolean isSecondPercent = values[1].EndsWith("%", StringComparison.Ordinal);

                #endregion

                #region Устанавливаем значения

                // Two parts are accepted only when exactly one is a percentage. So "1;2" and
                // "1%;2%" fall through to null.
                if (isFirstPercent != isSecondPercent)
                {
                    Double first;
                    if (ConvertionHelper.TryConvert(values[0].Substring(0, values[0].Length - (isFirstPercent ? 1 : 0)), out first))
                    {
                        Double second;
                        if (ConvertionHelper.TryConvert(values[1].Substring(0, values[1].Length - (isSecondPercent ? 1 : 0)), out second))
                        {
                            // The order of the parts does not matter. For "2%;0.1", isFirstPercent
                            // is true, so Relative is 2, and isSecondPercent is false, so Absolute
                            // is 0.1.
                            result.Relative = isFirstPercent ? first : second;
                            result.Absolute = isSecondPercent ? first : second;
                            return result;
                        }
                    }
                }

                #endregion
            }
            // Reached for three or more parts, for a mixed-kind failure and for unparsable
            // numbers.
            return null;
        }
        protected override String ConvertGenericToText(Deviation value)
        {
            List<String> items = new List<String>();
            // NaN components are left out, and absolute is always written first. So both set gives
            // "0.1;2%", and both NaN gives an empty string.
            if (!Double.IsNaN(value.Absolute))
                items.Add(ConvertionHelper.ConvertToString(value.Absolute));
            if (!Double.IsNaN(value.Relative))
                items.Add(ConvertionHelper.ConvertToString(value.Relative) + "%");
            return String.Join(";", items);
        }
    }
}
