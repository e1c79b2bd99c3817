/*
 * Cuts a list of source types down to the two a user may pick, Manual and RetTN, keeping their
 * order. A value that is not an enumerable of SourceTypeEnum gives null, and converting back is
 * left to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters
{
    internal class AnalogChanelSourceEnumConverter : ConvertorBase<AnalogChanelSourceEnumConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enums = value as IEnumerable<SourceTypeEnum>;

            return enums?.Where(type => type == SourceTypeEnum.Manual || type == SourceTypeEnum.RetTN);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
