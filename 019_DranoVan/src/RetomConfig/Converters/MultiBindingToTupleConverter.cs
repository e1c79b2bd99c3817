/*
 * Packs the values of a multi-binding into one object. Two or three values become a Tuple of
 * objects, and any other count returns the array itself.
 */
using System;
using System.Linq;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    using System;

    public class MultiBindingToTupleConverter : MultiConvertorBase {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (values.Count() == 2) {
                return Tuple.Create(values[0], values[1]);
            }
            
            if (values.Count() == 3) {
                return Tuple.Create(values[0], values[1], values[2]);
            }

            return values;
        }
    }
}
