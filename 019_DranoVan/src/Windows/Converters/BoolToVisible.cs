/*
 * Maps a bool to a WPF Visibility: only a boxed false gives Collapsed, so null or any non-bool
 * value shows the element. Converting back gives true only for Visible, and false for Collapsed,
 * Hidden or a non-Visibility value.
 */
using System;
using System.Globalization;
using System.Windows;
using DranoVan.Windows.Base;

namespace DranoVan.Windows.Converters
{
    /// <summary>
    /// true or null shows the element, false collapses it.
    /// </summary>
    public class BoolToVisible : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && !(bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
