/*
 * Tells whether a given Retom is among the working Retoms held in the global RetomInfo. A match
 * needs both the serial number and the type to agree. A value that is not a Retom, or missing
 * global data, gives false.
 */
using System.Windows.Media.Effects;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    using System;

    internal class IsRetomCheckedInGeneral : ConvertorBase<IsRetomCheckedInGeneral> {

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {

            var retom = value as QuaneDor.Info.Retom;
            if (retom == null || QuaneDor.Info.Info.RetomInfo == null || QuaneDor.Info.Info.RetomInfo.WorkingRetoms == null) {
                return false;
            }

            foreach (var workingRetom in QuaneDor.Info.Info.RetomInfo.WorkingRetoms)
            {
                // Equal serial numbers of different types do not count as a match.
                if (retom.RetomSN == workingRetom.RetomSN && retom.Type == workingRetom.Type) {
                    return true;
                }
            }

            return false;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
