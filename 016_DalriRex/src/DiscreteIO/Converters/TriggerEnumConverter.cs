/*
 * Converter that ignores its input and supplies the list of output trigger choices; ConvertBack
 * defers to the base class.
 */
using QuaneDor.Info.Base;
using System.Collections.Generic;
using System.Globalization;
using System;
using DranoVan.Windows.Base;

namespace DalriRex.DiscreteIO.Converters
{
    public class TriggerEnumConverter : ConvertorBase<TriggerEnumConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new list is built on each call, so every caller gets its own copy. The fourth
            // entry is SwitchOff and SwitchOn combined with bitwise OR into a single value.
            DigitalOutputTriggerEnum[] items = new DigitalOutputTriggerEnum[]{
                DigitalOutputTriggerEnum.None, 
                DigitalOutputTriggerEnum.SwitchOff,
                DigitalOutputTriggerEnum.SwitchOn,
                DigitalOutputTriggerEnum.SwitchOff | DigitalOutputTriggerEnum.SwitchOn
            };
            return new List<DigitalOutputTriggerEnum>(items);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
