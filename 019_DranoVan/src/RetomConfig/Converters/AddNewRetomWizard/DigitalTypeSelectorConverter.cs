/*
 * Filters digital channels to those whose ChanelType equals the converter parameter, returning a
 * lazy query that is re-evaluated on each enumeration. A parameter that is not a
 * DigitalIOTypeEnum, such as a string, passes the input through unfiltered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    public class DigitalTypeSelectorConverter : ConvertorBase
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var digitals = value as IEnumerable<IDigitalData>;
            if (digitals == null || !(parameter is DigitalIOTypeEnum))
            {
                return value;
            }

            var number = (DigitalIOTypeEnum)parameter;

            return digitals.Where(p => p.ChanelType == number);
        }
    }
}
