/*
 * Maps a count to visibility for binding. A zero int or an empty enumerable gives Collapsed, and a
 * nonzero int or a non-empty enumerable gives Visible. Any other value, null included, gives
 * Visible, and ConvertBack defers to the base converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DranoVan.Windows.Base;
using System.Windows;

namespace RetOscilloscope.Controls.ADCSettings.Converters
{
    class CountToVisible : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is int)
            {
                return ((int)value == 0) ? Visibility.Collapsed : Visibility.Visible;
            }
            else if(value is IEnumerable)
            {
                return (Count(value as IEnumerable) == 0) ? Visibility.Collapsed : Visibility.Visible;
            }
            else
                return Visibility.Visible;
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
