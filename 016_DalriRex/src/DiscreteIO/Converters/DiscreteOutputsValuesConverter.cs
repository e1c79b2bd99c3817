/*
 * Converter that ignores its input and always returns one shared static array holding false and
 * true, which offers both states of a discrete output as choices.
 */
using System;
using System.Globalization;
using DranoVan.Windows.Base;
using QuaneDor.Info;

namespace DalriRex.DiscreteIO.Converters
{
    public class DiscreteOutputsValuesConverter : ConvertorBase
    {
        private static bool[] items = new bool[] { false, true };

        public DiscreteOutputsValuesConverter() : base()
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return items;
        }
    }
}
