/*
 * Builds a sequencer channel from analog info. A null IsEnabled becomes false, any source type
 * other than Current becomes Voltage, and a ChanelType of 4 or more is reduced by 4, so 6 gives
 * phase 2.
 */
using RetBase.Sequencer;
using QuaneDor.Info.Base;
using System.ComponentModel.Composition;

namespace QuaneDor.Info.Extensions
{
  public static class AnalogInfoExtension
  {
    public static T GetNewSequencerAnalogChanel<T>(this IAnalogInfo parent)
      where T: IAnalogChanel, new()
    {
      return new T()
      {
        IsEnabled = parent.IsEnabled ?? false,
        Name = parent.Name,
        Index = parent.Index,
        Type = parent.SourceType == SourceTypeEnum.Current? (int)SourceTypeEnum.Current: (int)SourceTypeEnum.Voltage,
        Phase = ((int)parent.ChanelType < 4)? (int)parent.ChanelType : (int)(parent.ChanelType)-4
      };
    }
  }
}
