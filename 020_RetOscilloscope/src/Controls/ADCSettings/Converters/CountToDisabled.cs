/*
 * Maps a count to a bool for binding. A zero int or an empty enumerable gives false, and a nonzero
 * int or a non-empty enumerable gives true. Any other value, null included, gives true, and
 * ConvertBack defers to the base converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DranoVan.Windows.Base;
using System.Windows;

namespace RetOscilloscope.Controls.ADCSettings.Converters
{
    public class CountToDisabled : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is int)
            {
                return ((int)value == 0) ? false : true;
            }
            else if(value is IEnumerable)
            {
                return (Count(value as IEnumerable) == 0) ? false : true;
            }
            else
                return true;
        }
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }

        /// <summary>
        /// A plain IEnumerable has no Count, so the enumerator is walked to its end; three items
        /// mean three MoveNext calls that return true.
        /// </summary>
        private int Count(IEnumerable source)
        {
            var slRes = 0;
            var e = source.GetEnumerator();
            while (e.MoveNext()) slRes++;
            return slRes;
        }
    }
}
