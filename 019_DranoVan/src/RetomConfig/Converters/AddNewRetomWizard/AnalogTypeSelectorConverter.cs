/*
 * Filters analog channels to those whose SourceType equals the converter parameter, returning a
 * lazy query that is re-evaluated on each enumeration. A parameter that is not a SourceTypeEnum,
 * such as a string, passes the input through unfiltered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    public class AnalogTypeSelectorConverter : ConvertorBase
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var analogues = value as IEnumerable<IAnalogInfo>;
            if (analogues == null || !(parameter is SourceTypeEnum))
            {
                return value;
            }

            var number = (SourceTypeEnum)parameter;

            return analogues.Where(p =>p.SourceType == number);
        }
    }
}
