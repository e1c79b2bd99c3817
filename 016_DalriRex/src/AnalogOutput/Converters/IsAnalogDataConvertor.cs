/*
 * Converts any bound value to true when it implements IAnalogChanel and to false otherwise, null
 * included.
 */
using System;
using System.Windows.Data;
using DranoVan.Windows.Base;
using RetBase.Sequencer;
using QuaneDor.Info;

namespace DalriRex.AnalogOutput.Converters
{
    [ValueConversion(typeof(Object), typeof(Boolean))]
    public class IsAnalogDataConvertor : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is IAnalogChanel;
        }

        /// <summary>
        /// Converting back is handed to the base class unchanged.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
