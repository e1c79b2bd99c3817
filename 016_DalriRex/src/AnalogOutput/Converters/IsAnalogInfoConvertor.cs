/*
 * Tells a binding whether the value implements IAnalogInfo. A null or unrelated object gives
 * false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DranoVan.Windows.Base;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace DalriRex.AnalogOutput.Converters
{
    [ValueConversion(typeof(Object), typeof(Boolean))]
    public class IsAnalogInfoConvertor : ConvertorBase<IsAnalogInfoConvertor>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is IAnalogInfo;
        }

        /// <summary>
        /// Converting back is handed to the base class, like the other converters here.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
