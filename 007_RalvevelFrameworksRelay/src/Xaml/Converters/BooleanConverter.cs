using System;
using System.Globalization;
using System.Windows.Data;

namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    /// <summary>
    /// Maps true to TrueValue and false to FalseValue; back, TrueValue gives true and anything else
    /// false.
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            TrueValue = trueValue;
            FalseValue = falseValue;
        }

        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? TrueValue : FalseValue;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is T && Equals((T)value, TrueValue);
        }
    }
}
