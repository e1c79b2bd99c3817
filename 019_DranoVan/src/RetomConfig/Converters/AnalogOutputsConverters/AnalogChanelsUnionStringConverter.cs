/*
 * Multi-binding converter that builds formula-like text from a union mode and a set of analog
 * channels. Avarage joins the channel names with " + " and Copy joins them with " = ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AnalogOutputsConverters
{
    public class AnalogChanelsUnionStringConverter : MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two values are required: the AnalogDataUnionEnum first and the channel
            // collection second. Any other shape, or any other enum member below, yields null.
            if (values.Count() != 2 || !(values[0] is AnalogDataUnionEnum))
                return null;

            var dataType = (AnalogDataUnionEnum)values[0];
            var analogs = values[1] as IEnumerable<IAnalogInfo>;

            if (analogs == null)
                return null;

            switch (dataType)
            {
                case AnalogDataUnionEnum.Avarage:
                    {
                        // When the collection is itself an IAnalogInfo, its own name leads. An
                        // item V over A and B shows "V = A + B" under Avarage and "V = A = B"
                        // under Copy.
                        return values[1] is IAnalogInfo
                            ? ((IAnalogInfo)values[1]).Name + " = " + String.Join(@" + ", analogs.Select(x => x.Name))
                            : String.Join(@" + ", analogs.Select(x => x.Name));
                    }
                case AnalogDataUnionEnum.Copy:
                    {
                        return values[1] is IAnalogInfo
                           ? ((IAnalogInfo)values[1]).Name + " = " + String.Join(@" = ", analogs.Select(x => x.Name))
                           : String.Join(@" = ", analogs.Select(x => x.Name));
                    }
            }

            return null;
        }
    }
}
