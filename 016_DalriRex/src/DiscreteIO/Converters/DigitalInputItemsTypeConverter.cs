/*
 * Multi-value converter that ignores all its inputs and always returns null, so a binding that
 * uses it receives no value.
 */
using System;
using System.Globalization;
using DranoVan.Windows.Base;
using QuaneDor.Info;

namespace DalriRex.DiscreteIO.Converters
{
    public class DigitalInputItemsTypeConverter : MultiConvertorBase
    {

        public DigitalInputItemsTypeConverter() : base()
        {
           
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
