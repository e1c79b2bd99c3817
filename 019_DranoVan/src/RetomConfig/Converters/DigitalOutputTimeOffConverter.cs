/*
 * Shows a switch-off time as delay plus duration and splits an edited total back into those two
 * parts. Convert stores the last delay it saw in _delay, so ConvertBack depends on an earlier
 * Convert on the same instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DranoVan.RetomConfig.Converters {
    internal class DigitalOutputTimeOffConverter : Freezable, IMultiValueConverter
    {
        private double _delay;

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value.Count() != 2 || value[0] == null || value[1] == null || value[0] == DependencyProperty.UnsetValue || value[1] == DependencyProperty.UnsetValue) {
                return 0;
            }

            _delay = (double)value[0];

            return (double)value[0] + (double)value[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: delay 100 and duration 50 display as 150, and entering 200 sends back 100
            // and 100.
            return new object[] { _delay, (double)value - _delay };
        }

        protected override Freezable CreateInstanceCore()
        {
            return new DigitalOutputTimeOffConverter();
        }
    }
}
