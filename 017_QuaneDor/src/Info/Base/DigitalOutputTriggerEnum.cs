/*
 * Flags that select what fires a digital output, with None as 0.
 */
using System;
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Bits can be combined, so OnStart | OnInput is 0x0003 and carries both triggers.
    /// </summary>
    [Flags]
    public enum DigitalOutputTriggerEnum
    {
        [Description("Not Use")]
        None = 0x0000,
        [Description("От начала цикла")]
        OnStart = 0x0001,
        [Description("От активного входа")]
        OnInput = 0x0002,
        [Description("РПО")]
        SwitchOff = 0x0004,
        /// <summary>
        /// СИГНАЛ РПВ
        /// </summary>
        [Description("РПВ")]
        SwitchOn = 0x0008
    }
}
