/*
 * Turns a bound list of digital inputs into its first element for a binding, and gives null when
 * the list is null or empty.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using DranoVan.Windows.Base;
using QuaneDor.Info;
using System.Linq;
using System.Globalization;
using System.Collections;

namespace RetOscilloscope.Controls.ADCSettings.Converters
{
    public class SelectedDigitalInputConverter : ConvertorBase
    {
        IList<DigitalInputInfo> _digitalList;
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not an IList<DigitalInputInfo> makes this cast throw
            // InvalidCastException. A null value passes the cast and is returned as null below.
            _digitalList = (IList<DigitalInputInfo>)value;

            if (_digitalList == null)
            {
                return null;
            }

            if (_digitalList.Count == 0)
            {
                return null;
            }

            return _digitalList.First();

        }
    }
}
