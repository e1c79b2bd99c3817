/*
 * Supplies only the Modbus and IEC members of SourceTypeEnum as a fixed list of choices, whatever
 * value is bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AnalogInputsConverters
{
    public class SourceTypeEnumToListConverter : ConvertorBase
    {
        static IEnumerable<SourceTypeEnum> _list;
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The static cache holds a deferred query shared by all instances, and each
            // enumeration reruns the filter over Enum.GetValues.
            _list = _list ?? Enum.GetValues(typeof(SourceTypeEnum)).Cast<SourceTypeEnum>().Where(x => x == SourceTypeEnum.Modbus || x == SourceTypeEnum.IEC);
            return _list;
        }
    }
}
