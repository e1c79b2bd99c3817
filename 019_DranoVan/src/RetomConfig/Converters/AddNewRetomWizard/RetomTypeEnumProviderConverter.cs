/*
 * Removes the Other entry from a sequence of device types, yielding a lazy filtered query. A value
 * that is not such a sequence is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    public class RetomTypeEnumProviderConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var list = value as IEnumerable<RetomTypeEnum>;
            if (list == null)
            {
                return value;
            }
             return list.Where(p => p!=RetomTypeEnum.Other);
        }
    }
}
