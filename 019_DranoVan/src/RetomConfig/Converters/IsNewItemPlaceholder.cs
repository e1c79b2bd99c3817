/*
 * Tells whether a bound item is the placeholder row that a collection view adds for new entries.
 */
namespace DranoVan.RetomConfig.Converters {
    using System;

    using DranoVan.Windows.Base;

    using System.Windows.Data;

    [ValueConversion(typeof(object), typeof(bool))]
    internal class IsNewItemPlaceholder : ConvertorBase<IsNewItemPlaceholder> {

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // == on object compares references, which matches the single shared placeholder
            // instance.
            return value == CollectionView.NewItemPlaceholder;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
