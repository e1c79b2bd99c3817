/*
 * Copies a bound sequence of Retom objects into a new ObservableCollection that a binding target
 * can use.
 */
using QuaneDor.Info;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace RetAuxDC.Converters {
    public class RetomConverter : DranoVan.Windows.Base.ConvertorBase<RetomConverter> {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var retval = new ObservableCollection<Retom>();
            // The value must be a non-null IEnumerable<Retom>, or the cast or the loop throws; the
            // result is a separate collection filled once, at conversion time.
            foreach (var item in (System.Collections.Generic.IEnumerable<Retom>)value) {
                retval.Add(item);
            }

            if (value is INotifyCollectionChanged) {
                ((INotifyCollectionChanged)value).CollectionChanged += (sender, e) => { return; };
            }

            return retval;
        }

        /// <summary>
        /// ConvertBack adds nothing here and defers entirely to the base converter.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
