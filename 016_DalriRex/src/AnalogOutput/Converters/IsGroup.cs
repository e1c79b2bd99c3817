/*
 * Decides whether a bound value counts as a group of items rather than a single analog entry. An
 * empty or non-enumerable value gives false. Otherwise only the first element's type decides the
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using DranoVan.Windows.Base;
using RetBase.Sequencer;
using QuaneDor.Info;


namespace DalriRex.AnalogOutput.Converters
{
    [ValueConversion(typeof(Object), typeof(Boolean))]
    public class IsGroup : ConvertorBase<IsGroup>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast gives null for values that are not IEnumerable<Object>, including
            // sequences of value types, and those values are reported as not a group.
            var e = value as IEnumerable<Object>;
            if (e == null || e.Count() == 0)
                return false;

            // Only the first element is checked, so a mixed sequence is judged by its first
            // member: a leading channel or virtual input/output info means false.
            var f = e.First();
            if (f is IAnalogChanel || f is VirtualAnalogInputInfo || f is VirtualAnalogOutputInfo)
                return false;
            else
                return true;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
