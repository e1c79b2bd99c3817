/*
 * Passes the bound value through unchanged. When the value is a ViewModelBase, it sets that
 * object's Parent to the converter parameter on each conversion as a side effect. ConvertBack
 * returns null.
 */
using DranoVan.Windows.Base;
using System;
using System.Globalization;
using System.Windows;

namespace DranoVan.Windows.Converters
{
    public class ViewModelBaseConverter : ConvertorBase<ViewModelBaseConverter>
    {
        #region Methods

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ViewModelBase) ((ViewModelBase) value).Parent = parameter;
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
