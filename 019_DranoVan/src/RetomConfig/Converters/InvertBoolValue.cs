/*
 * Negates a boolean in both directions, so a two-way binding round-trips.
 */
using System;
using System.Windows.Media.Effects;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    internal class InvertBoolValue : ConvertorBase<InvertBoolValue> {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The cast throws when the value is null or is not a bool.
            return !(bool)value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return !(bool)value;
        }
    }
}
