/*
 * Binding converter that yields the first element of an IList, or null when the bound value is not
 * a list or the list is empty.
 */
using System;
using System.Collections;
using System.Globalization;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AnalogInputsConverters
{
    public class FirstItemCollectionConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = value as IList;
            return items != null && items.Count > 0 ? items[0] : null;
        }
    }
}
