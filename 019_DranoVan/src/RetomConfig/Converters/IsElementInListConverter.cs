/*
 * Reports whether the second bound value is contained in the first, which must be an IList. Any
 * other count of values, or a first value that is not a list, gives false.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace

namespace DranoVan.RetomConfig.Converters
{
    public class IsElementInListConverter:MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() != 2)
            {
                return false;
            }

            var listValue = values[0] as IList;
            var elementValue = values[1];

            // Membership is decided by the list's own Contains.
            return listValue != null && listValue.Contains(elementValue);
        }

    }
}
