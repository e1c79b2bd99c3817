/*
 * Passes boxed doubles through in both directions. Anything else, including null, strings or boxed
 * integers, becomes Double.NaN, because the is Double test matches only an actual double.
 */
using System;
using System.Globalization;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.BinaryInputsConverters
{
    class DoubleConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Double)
            {
                return (Double)value;
            }

            return Double.NaN;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Double)
            {
                return (Double)value;
            }

            return Double.NaN;
        }
    }
}
