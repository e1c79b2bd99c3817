/*
 * Given a device type and a device collection, returns a new list of the devices of that type. Any
 * value count other than two, or values of the wrong types, gives null. The list is a snapshot
 * that later collection changes do not update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    public class RetomListByTypeConverter : MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() != 2) 
                return null;
            if (!(values[0] is RetomTypeEnum)) return null;
            if (!(values[1] is IEnumerable<Retom>)) return null;
            var list = values[1] as IEnumerable<Retom>;
            var type = (RetomTypeEnum)values[0];
            return list.Where(x => x.Type == type).ToList();
        }
    }
}
