/*
 * Tells whether an analog channel belongs to a virtual analog output, which is walked as a
 * sequence of items. The result is true at the first item equal to the channel. It is false when
 * either bound value is missing or of another type, or when no item matches.
 */
using System;
using System.Windows;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    using QuaneDor.Info;
    using QuaneDor.Info.Base;

    using DranoVan.Windows.Base;

    [ValueConversion(typeof(object), typeof(bool))]
    internal class IsSelectedAnalogChanel : MultiConvertorBase<IsSelectedAnalogChanel> {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var virtualChanel = values[0] as VirtualAnalogOutputInfo;
            var chanel = values[1] as IAnalogInfo;

            if (virtualChanel != null && chanel != null) {
                foreach (var item in virtualChanel) {
                    if (item == chanel) {
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
