/*
 * Convert throws NotSupportedException for every input, so a binding cannot read through this
 * converter; converting back is left to the base class.
 */
using System;
using System.Windows;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    internal class NullToBooleanConverter : ConvertorBase<NullToBooleanConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
