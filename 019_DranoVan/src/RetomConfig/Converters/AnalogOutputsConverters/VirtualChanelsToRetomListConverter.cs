/*
 * Takes the bound channels, keeps the VirtualAnalogOutputInfo items and flattens their children.
 * It then groups those children under the Retom each one reports as ParentRetom, one tuple per
 * Retom with the children as a list. Children lacking a ParentRetom are dropped, and a null or
 * non-enumerable input yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AnalogOutputsConverters
{
    [ValueConversion(typeof(IEnumerable<IAnalogInfo>), typeof(Tuple<Retom, IEnumerable<IAnalogInfo>>))]
    public class VirtualChanelsToRetomListConverter : ConvertorBase
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var chanels = value as IEnumerable<IAnalogInfo>;

            if (chanels == null)
                return null;

            // Tracks GUIDs already emitted, so a Retom is listed once, at its first child.
            // Children X(R2), Y(R1) and Z(R2) give [(R2,[X,Z]), (R1,[Y])].
            var history = new HashSet<Guid>();

            IEnumerable<IAnalogInfo> children = chanels
                 .Where(vchanel => vchanel is VirtualAnalogOutputInfo)
                 .Select(vchanel => (VirtualAnalogOutputInfo)vchanel)
                 .SelectMany(p => p, (p, child) => new { p, child })
                 .Where(a => a.child.ParentRetom != null)
                 .Select(a => a.child);

            IEnumerable<Tuple<Retom, IList<IAnalogInfo>>> result =
                children
                .Select(x => x.ParentRetom)
                .Where(x => history.Add(x.GUID))
                .Select(x => new Tuple<Retom, IList<IAnalogInfo>>(x, children.Where(p => p.ParentRetom.GUID.Equals(x.GUID)).ToList()))
                .ToList();

            return result;
        }
    }
}
