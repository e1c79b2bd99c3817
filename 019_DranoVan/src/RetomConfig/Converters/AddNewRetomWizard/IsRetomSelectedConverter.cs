/*
 * Returns true for any non-null value and false for null.
 */
using System;
using System.Globalization;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    class IsRetomSelectedConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value == null);
        }
    }
}
