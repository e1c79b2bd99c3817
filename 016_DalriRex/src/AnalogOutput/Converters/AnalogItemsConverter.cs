/*
 * Picks out the IAnalogChanel entries a source type works with, for WPF multi-binding. The public
 * Convert override passes straight to the internal overload, which other code can also call to get
 * a typed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RetBase.Sequencer;

namespace DalriRex.AnalogOutput.Converters
{
    using QuaneDor.Info.Base;
    using DranoVan.Windows.Base;

    /// <summary>
    /// Выбирает из ItemsSource группы аналоговые каналы (IAnalogChanel), с которыми работает
    /// источник данного типа: токи (Type 0) для Current, напряжения (Type 1) для Voltage,
    /// иначе - все каналы.
    /// </summary>
    public class AnalogItemsConverter : MultiConvertorBase
    {
        internal IList<IAnalogChanel> Convert(object[] values, Type targetType, object parameter)
        {
            // Returns null rather than an empty list when the first value is missing or is not a
            // sequence of objects; entries that are not channels are dropped without notice.
            if (values == null || values.Length < 1 || !(values[0] is IEnumerable<object>))
                return null;
            IEnumerable<IAnalogChanel> chanels = ((IEnumerable<object>)values[0]).OfType<IAnalogChanel>();
            if (values.Length > 1 && values[1] is SourceTypeEnum)
            {
                // A missing or non-SourceTypeEnum second value, or any other enum value, leaves
                // every channel in the result.
                switch ((SourceTypeEnum)values[1])
                {
                    case SourceTypeEnum.Current:
                        chanels = chanels.Where(p => p.Type == 0);
                        break;
                    case SourceTypeEnum.Voltage:
                        chanels = chanels.Where(p => p.Type == 1);
                        break;
                }
            }
            // ToList runs the filter once, so the binding target gets a fixed list instead of a
            // lazy query that runs again on each read.
            return chanels.ToList();
        }

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(values, targetType, parameter);
        }
    }
}
