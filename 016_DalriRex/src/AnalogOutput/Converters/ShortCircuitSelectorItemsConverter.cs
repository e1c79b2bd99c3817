/*
 * Cuts a list of fault types down to those the connected phases can support, so a selector offers
 * only faults that can be built. The public Convert passes to the internal overload. That overload
 * finds once whether phases A, B and C are present, then checks each fault type against those
 * three flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RetBase.Sequencer;
using DalriRex.AnalogOutput.Base;

namespace DalriRex.AnalogOutput.Converters
{
    using DranoVan.Windows.Base;

    /// <summary>
    /// Оставляет из списка видов повреждения (values[0]) те, что допускают подключённые фазы
    /// (values[1]): однофазные - при своей фазе, междуфазные - при обеих фазах, ABC и
    /// симметричные составляющие - при всех трёх. Singl доступен всегда, NotDefined - никогда.
    /// </summary>
    public class ShortCircuitSelectorItemsConverter : MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(values, targetType, parameter);
        }

        internal IList<ShortCircuitEnum> Convert(object[] values, Type targetType, object parameter)
        {
            // Bad or missing first input gives null, not an empty list.
            if (values == null || values.Length < 1 || !(values[0] is IEnumerable<ShortCircuitEnum>))
                return null;
            IEnumerable<ShortCircuitEnum> list = ((IEnumerable<ShortCircuitEnum>)values[0]).Where(p => p != ShortCircuitEnum.NotDefined);
            IEnumerable<IAnalogChanel> chanels = values.Length > 1 ? values[1] as IEnumerable<IAnalogChanel> : null;
            if (chanels == null)
                return list.Where(p => p == ShortCircuitEnum.Singl).ToList();

            // A phase counts as present if any channel of either type carries it. For example,
            // channels on A and B only give a = b = true and c = false, so AN, BN and AB remain,
            // while CN, BC, CA, ABC and Symmetrical drop out.
            bool a = chanels.Any(p => p.Phase == Phase.A);
            bool b = chanels.Any(p => p.Phase == Phase.B);
            bool c = chanels.Any(p => p.Phase == Phase.C);

            return list.Where(p =>
            {
                switch (p)
                {
                    case ShortCircuitEnum.AN: return a;
                    case ShortCircuitEnum.BN: return b;
                    case ShortCircuitEnum.CN: return c;
                    case ShortCircuitEnum.AB: return a && b;
                    case ShortCircuitEnum.BC: return b && c;
                    case ShortCircuitEnum.CA: return c && a;
                    case ShortCircuitEnum.ABC:
                    case ShortCircuitEnum.Symmetrical: return a && b && c;
                    // Fault types not listed above, Singl among them, pass without a condition.
                    default: return true;
                }
            }).ToList();
        }
    }
}
