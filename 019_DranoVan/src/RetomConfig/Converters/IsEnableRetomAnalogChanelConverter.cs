/*
 * Enables an analog channel when the first source type equals the second, or when the second is
 * still the enum's default value. Fewer than two values, or values that are not both
 * SourceTypeEnum, leave it enabled.
 */
using System;
using System.Linq;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace

namespace DranoVan.RetomConfig.Converters {
    using QuaneDor.Info.Base;

    internal class IsEnableRetomAnalogChanelConverter:MultiConvertorBase<IsEnableRetomAnalogChanelConverter>{

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() >= 2 && values[0] is SourceTypeEnum && values[1] is SourceTypeEnum) {
                return ((SourceTypeEnum)values[0] == (SourceTypeEnum)values[1] || (SourceTypeEnum)values[1] == default(SourceTypeEnum));
            }
            return true;
        }
    }
}
