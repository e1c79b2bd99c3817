using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Input trigger polarity; None means the input is not used as a trigger.
    /// </summary>
    [Flags]
    public enum InputTriggerEnum
    {
        [System.ComponentModel.Description("Not Use")]
        None = 0x0000,
        [System.ComponentModel.Description("НО")]
        Hi = 0x0001,    //RETOM_DIG_CFG_TRIGGER_HI
        [System.ComponentModel.Description("НЗ")]
        Lo = 0x0002,    //RETOM_DIG_CFG_TRIGGER_LO
        // Trigger modes of 019's binary input button and input list.
        Closed = None,
        OnStop = 0x0004,
        OnMove = 0x0008,
        SignalAbsence = 0x0010,
    }
}
