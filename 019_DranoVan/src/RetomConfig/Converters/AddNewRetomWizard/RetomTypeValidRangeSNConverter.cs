/*
 * Turns a device type into its valid serial-number bounds. With no string parameter it returns
 * both as a (min, max) tuple. "min" or "max", in any letter case, returns that one bound as an
 * int, and any other string gives null. Values that aren't device types pass through.
 */
using System;
using System.Globalization;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    public class RetomTypeValidRangeSNConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RetomTypeEnum)
            {
                var mode = parameter as string;

                if (string.IsNullOrEmpty(mode))
                    return new Tuple<int, int>(((RetomTypeEnum) value).GetMinValidSN(), ((RetomTypeEnum) value).GetMaxValidSN());
                if(mode.ToLower().Equals("min"))
                    return ((RetomTypeEnum)value).GetMinValidSN();
                if(mode.ToLower().Equals("max"))
                    return ((RetomTypeEnum)value).GetMaxValidSN();
                return null;
            }
            return value;
        }
        }
}
