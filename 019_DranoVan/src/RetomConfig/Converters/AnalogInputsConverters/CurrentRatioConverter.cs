/*
 * Shows a ratio as its reciprocal and converts edits back the same way, so 0.2 displays as 5 and 5
 * is stored as 0.2. NaN or a non-double yields 0, while 0 itself divides to infinity.
 */
using System;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AnalogInputsConverters
{
    public class CurrentRatioConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is double && !double.IsNaN((double)value))
                return 1/(double)value;
            return 0d;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double && !double.IsNaN((double) value))
                    return 1/(double) value;
                return 0d;
        }
    }
}
