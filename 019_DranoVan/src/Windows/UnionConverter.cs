/*
 * Value converter that ignores its input and returns null for every value, and throws on
 * conversion back, so it only supports one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DranoVan.Windows
{
    /// <summary>
    /// Converter универсального типа
    /// </summary>
    public class UnionConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("IsNullConverter can only be used OneWay.");
        }
    }
}
