using DranoVan.Windows.Base;
using System;
using System.Globalization;
using System.Windows;

namespace DranoVan.Windows.Converters
{
    /// <summary>
    /// Shows the runtime class name of the bound value, for example "String" for a string. A null
    /// value yields DependencyProperty.UnsetValue, so the binding uses its fallback.
    /// </summary>
    public class ObjectToTypeStringConverter : ConvertorBase<ObjectToTypeStringConverter>
    {
        #region Methods

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Name has no namespace, so two types with the same simple name produce the same text.
            return value == null ? DependencyProperty.UnsetValue : value.GetType().Name;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }

        #endregion
    }
}
