/*
 * Combines several bound values into one boolean that is true only when none of the boolean inputs
 * is false.
 */
using System;
using System.Linq;
using DranoVan.Windows.Base;
using System.Windows;
using QuaneDor.Info;
using RetBase.Sequencer;


namespace DalriRex.AnalogOutput.Converters
{
    public class IsEnabledMultiBindingConverter : MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                return false;
            }
            // Values that are not bool are skipped, so an empty array or one with no booleans
            // gives true. Only a null array gives false.
            var dueArguments = values
            .Where(x => x is bool)
            .Select(x => (bool)x);
            return dueArguments.All(x => x);
        }
    }
}
