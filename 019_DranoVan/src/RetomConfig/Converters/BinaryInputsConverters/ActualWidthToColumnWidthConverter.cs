/*
 * Pass-through converter: both directions return the value unchanged, so the binding behaves as if
 * no conversion were applied.
 */
using System;
using System.Globalization;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.BinaryInputsConverters
{
    public class ActualWidthToColumnWidthConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
