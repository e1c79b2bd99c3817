/*
 * Turns a count into a read-only flag: a missing value counts as read-only, and otherwise the flag
 * is set once the count exceeds one.
 */
using System;
using System.Windows.Media.Effects;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    using System;
    using System.Windows.Data;
    using DranoVan.Windows.Base;

    [ValueConversion(typeof(int), typeof(bool))]
    internal class AnalogOutputUnionIsReadOnlyConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return true;
            }

            // Example: 1 gives false and 2 gives true; the value must be a boxed int.
            return (int)value > 1;

        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
