/*
 * Binds to the result of a public parameterless method named by the converter parameter, invoked
 * on the bound value.
 */
using System;
using System.Windows.Data;
using System.Reflection;

namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    public class MethodToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return MethodToValueConverter.ConvertValue(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Static so other code can reuse the conversion without an instance.
        /// </summary>
        public static object ConvertValue(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var methodName = parameter as string;

            // A null value, or a parameter that is not a string, passes the value through
            // unchanged.
            if (value == null || methodName == null)
                return value;

            var valueType = value.GetType();
            var methodInfo = valueType.GetMethod(methodName, Type.EmptyTypes);

            // No matching method also returns the value itself rather than failing.
            if (methodInfo == default(MethodInfo))
                return value;

            return methodInfo.Invoke(value, new object[] { });
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("MethodToValueConverter can only be used for one way conversion.");
        }
    }
}
