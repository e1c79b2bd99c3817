/*
 * Maps a boxed number to true when it is above zero, for Int32, Int64, Int16, Double and Single
 * values.
 */
using System;
using System.Globalization;
using DranoVan.Windows.Base;

namespace DranoVan.Windows.Controls.Converters
{
    public class DigitalInputCountConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Int32){
                return (Int32)value > 0; 
            }
            if (value is Int64)
            {
                return (Int64)value > 0; 
            }
            if (value is Int16)
            {
                return (Int16)value > 0;
            }
            if (value is Double)
            {
                return (Double)value > 0;
            }
            if (value is Single)
            {
                return (Single)value > 0;
            }
            // Any other type, null included, gives false; a boxed uint 5 fails every is-check here
            // and so returns false.
            return false;
        }
    }
}
