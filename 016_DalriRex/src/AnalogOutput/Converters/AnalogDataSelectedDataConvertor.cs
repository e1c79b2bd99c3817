/*
 * Combines seven bound values into one tuple so a single binding can pass them all to a command or
 * view.
 */
using System;
using System.Globalization;
using RetBase.Sequencer;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DalriRex.AnalogOutput.Converters
{
    public class AnalogDataSelectedDataConvertor : MultiConvertorBase<AnalogDataSelectedDataConvertor>
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Order matters: channel, source type, data, a double, an untyped object, a string
                // and another double, matching values 0 through 6.
                return new Tuple<IAnalogChanel, SourceTypeEnum, IAnalogData, double, object, string, double>((IAnalogChanel)values[0], (SourceTypeEnum)values[1], (IAnalogData)values[2], (double)values[3], values[4], (string)values[5], (double)values[6]);
            }
            catch(Exception ex)
            {
                // A failed cast or a short array logs the message and yields null.
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; nothing flows back to the sources.
            return null;
        }
    }
}
