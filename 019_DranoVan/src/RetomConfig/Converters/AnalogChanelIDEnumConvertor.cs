/*
 * Narrows the channel IDs a picker offers for one analog output, hiding IDs already taken by
 * sibling outputs of the same source type. The first bound value is the full ID list, cut to the
 * range None through DefaultInit_5. The second is the output being edited, and its Parent holds
 * the siblings. Every branch keeps the output's own current ID, as long as that ID lies in the
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace

namespace DranoVan.RetomConfig.Converters {
    internal class AnalogChanelIDEnumConvertor : MultiConvertorBase<AnalogChanelIDEnumConvertor> {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var enums = (values[0] as IEnumerable<AnalogChanelIDEnum>)?.Where(x => x >= AnalogChanelIDEnum.None && x <= AnalogChanelIDEnum.DefaultInit_5);

            var analogOutput = values[1] as AnalogInfo;
            // Missing input returns the original list, without the range cut.
            if (enums == null || analogOutput == null) {
                return values[0];
            }

            if (analogOutput.SourceType == SourceTypeEnum.RetTN &&
                analogOutput.ChanelType == AnalogChanelIDEnum.None)
            {
                return enums.Where(x => x == AnalogChanelIDEnum.None);
            }

            if (analogOutput.SourceType == SourceTypeEnum.Manual) {
                return enums.Where(type => type == analogOutput.ChanelType || type == AnalogChanelIDEnum.None || !analogOutput.Parent.Where(x => x.SourceType == analogOutput.SourceType).Select(x => x.ChanelType).Contains(type));
            }

            // && binds tighter than ||, so this keeps the current ID plus every ID that is neither
            // None nor used by a sibling; siblings on 1 and 2 with current 2 leave 2 and all other
            // free non-None IDs.
            return enums.Where(type => type == analogOutput.ChanelType || type != AnalogChanelIDEnum.None && !analogOutput.Parent.Where(x => x.SourceType == analogOutput.SourceType).Select(x => x.ChanelType).Contains(type));
        }
    }
}
