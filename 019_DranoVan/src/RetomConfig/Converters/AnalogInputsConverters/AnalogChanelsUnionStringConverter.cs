/*
 * Builds a display string for analog channels combined in a union mode. values[0] is the mode and
 * values[1] the channel sequence. Parallel channels are joined with " + " and serial-like ones
 * with " = ". Any other mode, a wrong value count or a non-channel sequence gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AnalogInputsConverters
{
    public class AnalogChanelsUnionStringConverter : MultiConvertorBase
    {
        public override object Convert(object[] values,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() != 2 || !(values[0] is AnalogDataUnionEnum))
            {
                return null;
            }
            var unionMode = (AnalogDataUnionEnum)values[0];

            var chanels = values[1] as IEnumerable<IAnalogInfo>;
            if (chanels == null) return null;
            
            switch (unionMode)
            {
                case AnalogDataUnionEnum.Parallel2Lines:
                    // When the sequence is itself a channel, its name is prefixed. A channel S
                    // made of A and B in parallel reads "S = A + B"; otherwise the result is just
                    // "A + B".
                    return values[1] is IAnalogInfo
                        ? ((IAnalogInfo) values[1]).Name + " = " + string.Join(" + ", chanels.Select(x => x.Name))
                        : string.Join(" + ", chanels.Select(x => x.Name));
                case AnalogDataUnionEnum.Serialike2Lines:
                    return values[1] is IAnalogInfo
                        ? ((IAnalogInfo) values[1]).Name + " = " + string.Join(" = ", chanels.Select(x => x.Name))
                        : string.Join(" = ", chanels.Select(x => x.Name));
            }
            return null;
        }
    }
}
