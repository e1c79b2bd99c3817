/*
 * Describes the data of one analog channel: magnitude, phase and frequency as IAnalogData, plus
 * name, index, enable state, type, status, sample rate and range.
 */
using QuaneDor.Driver;
using System;
using System.Collections.Generic;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Unlike IAnalogInfo, this interface lets SourceType, ChanelTypeDefault, ChanelStatus and
    /// SampleRate be set.
    /// </summary>
    public interface IAnalogInfoModel
    {
        IAnalogData Magnitude { get; }
        IAnalogData Phase { get; }
        IAnalogData Freq { get; }
        String Name { get; set; }
        Nullable<bool> IsEnabled { get; set; }
        int Index { get; set; }
        SourceTypeEnum SourceType { get; set; }
        AnalogChanelIDEnum ChanelType { get; set; }
        AnalogChanelIDEnum ChanelTypeDefault { get; set; }
        AnalogChanelStatusEnum ChanelStatus { get; set; }
        Double SampleRate { get; set; }
        IList<AnalogRange> RangeList { get; }
        AnalogRange SelectedRange { get; set; }
    }
}
