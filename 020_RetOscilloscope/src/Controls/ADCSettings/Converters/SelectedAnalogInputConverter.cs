/*
 * Picks the first item of a bound analog-input list and gives null when the list is null or empty.
 * The value must be an IList<AnalogInputInfo> or null, because the cast throws for any other type.
 * ConvertBack defers to the base converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DranoVan.Windows.Base;
using System.Windows;
using QuaneDor.Info;

namespace RetOscilloscope.Controls.ADCSettings.Converters
{
    public class SelectedAnalogInputConverter : ConvertorBase
    {
        /// <summary>
        /// Holds the list from the last Convert call; only Convert touches it.
        /// </summary>
        private IList<AnalogInputInfo> _analogList;
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            _analogList = (IList<AnalogInputInfo>)value;
            if(_analogList == null)
                return null;
            if (_analogList.Count == 0)
                return null;
            return _analogList.First();
            
        }
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
