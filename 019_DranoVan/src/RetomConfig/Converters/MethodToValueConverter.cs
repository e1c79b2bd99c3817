/*
 * Calls a public parameterless method, named by the converter parameter, on the bound value and
 * returns its result. A null value, a missing name, or no such method returns the value unchanged.
 */
using System;
using System.Windows;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    internal class MethodToValueConverter : ConvertorBase<MethodToValueConverter>
    {

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string methodName = parameter as string;
            if (value == null || methodName == null)
            {
                return value;
            }

            var method = value.GetType().GetMethod(methodName, new Type[] { });
            if (method == null)
            {
                return value;
            }

            // A void method yields null, and exceptions thrown by the method arrive wrapped in
            // TargetInvocationException.
            return method.Invoke(value, new object[] { });
        }
    }
}
