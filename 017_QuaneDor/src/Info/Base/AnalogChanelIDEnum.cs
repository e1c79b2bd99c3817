using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Output channel identifiers: 0 to 3 for the first set (A, B, C, N), 4 to 7 for the second
    /// set.
    /// </summary>
    public enum AnalogChanelIDEnum
    {
        [System.ComponentModel.Description("A")]
        A = 0x0000,
        [System.ComponentModel.Description("B")]
        B = 0x0001,
        [System.ComponentModel.Description("C")]
        C = 0x0002,
        [System.ComponentModel.Description("N")]
        N = 0x0003,
        [System.ComponentModel.Description("A2")]
        A2 = 0x0004,
        [System.ComponentModel.Description("B2")]
        B2 = 0x0005,
        [System.ComponentModel.Description("C2")]
        C2 = 0x0006,
        [System.ComponentModel.Description("N2")]
        N2 = 0x0007,
        /// <summary>
        /// DC is -1, outside the 0 to 7 phase range, so it cannot collide with a phase index.
        /// </summary>
        [System.ComponentModel.Description("DC")]
        DC = -1,
        // Range of the IDs offered in 019's channel list.
        None = -2,
        DefaultInit_5 = N2,
    }

    /// <summary>
    /// Channel status flags; a channel can carry several at once, for example Run | Overload is
    /// 0x0006.
    /// </summary>
    [Flags]
    public enum AnalogChanelStatusEnum
    {
        [System.ComponentModel.Description("Not Connected")]
        NC = 0x0001,
        [System.ComponentModel.Description("Run")]
        Run = 0x0002,
        [System.ComponentModel.Description("Overload")]
        Overload = 0x0004,
        [System.ComponentModel.Description("Fault")]
        Fault = 0x0008,
        [System.ComponentModel.Description("Overheart")]
        Overheat = 0x0010,
        //extern voltage at start ust not 0
        [System.ComponentModel.Description("ExternVoltage")]
        ExternVoltage = 0x0020,
        /// <summary>
        /// Its description reads "Shutdown", distinct from the flag above, so a description
        /// lookup can tell the two apart.
        /// </summary>
        [System.ComponentModel.Description("Shutdown")]
        Shutdown = 0x0040
    }
}
