/*
 * Decides whether a digital input shows as checked. The result is true only when the current
 * input's Parent equals the selected input, and false when either is missing or is not a
 * DigitalInputInfo.
 */
using System;
using System.Linq;
using System.Windows.Data;
using QuaneDor.Info;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.BinaryInputsConverters
{
    [ValueConversion(typeof(object), typeof(bool))]
    public class IsCheckedConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DigitalInputInfo selectedDigital = null;
            DigitalInputInfo currentDigital = null;

            // The pair may come as a Tuple<object, object> or as a two-element object array, with
            // the selected input first and the current one second. Any other shape or length falls
            // through to false.
            if (value is Tuple<object, object>)
            {
                var pair = (Tuple<object, object>)value;
                selectedDigital = pair.Item1 as DigitalInputInfo;
                currentDigital = pair.Item2 as DigitalInputInfo;
            }
            else if (value is object[])
            {
                var pair = (object[])value;
                if (pair.Count() == 2)
                {
                    selectedDigital = pair[0] as DigitalInputInfo;
                    currentDigital = pair[1] as DigitalInputInfo;
                }
            }

            if (selectedDigital != null && currentDigital != null)
                return currentDigital.Parent == selectedDigital;

            return false;
        }
    }
}
