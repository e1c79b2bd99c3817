/*
 * Turns a channel sequence and a fault type from a multi-binding into one ImpendanceItem. The only
 * item kept is the latest one, held in a field, so each new conversion disposes the item returned
 * before it.
 */
using System;
using System.Collections.Generic;
using RetBase.Sequencer;
using DalriRex.AnalogOutput.Base;
using DalriRex.AnalogOutput.ViewModel;

namespace DalriRex.AnalogOutput.Converters
{
    using DranoVan.Windows.Base;

    /// <summary>
    /// Строит по каналам группы элемент сопротивления петли (ImpendanceItem) для вида
    /// повреждения values[1]. Предыдущий элемент освобождается.
    /// </summary>
    public class AnalogItemsToImpendanceConverter : MultiConvertorBase
    {
        private ImpendanceItem _item;

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Disposal comes before the input check, so even a call with bad values releases the
            // previous item and then returns null.
            if (_item != null)
            {
                _item.Dispose();
                _item = null;
            }
            // The IList<IAnalogChanel> that AnalogItemsConverter returns passes this check.
            if (values == null || values.Length < 1 || !(values[0] is IEnumerable<IAnalogChanel>))
                return null;
            _item = new ImpendanceItem((IEnumerable<IAnalogChanel>)values[0]);
            // Without a fault type, the item keeps whatever ShortCircuit its constructor set.
            if (values.Length > 1 && values[1] is ShortCircuitEnum)
                _item.ShortCircuit = (ShortCircuitEnum)values[1];
            return _item;
        }
    }
}
