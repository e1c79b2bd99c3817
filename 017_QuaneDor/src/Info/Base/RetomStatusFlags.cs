/*
 * Flags describing a device's relation to this client and its state, with None as 0.
 */
using System;
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Флаги состояния реаомов
    /// </summary>
    [Flags]
    public enum RetomStatusFlags
    {
        [Description("Not Use")]
        None        = 0x00,
        /// <summary>
        /// Flags combine, so a device that is both associated and working holds 0x03.
        /// </summary>
        [Description("Associated")]
        Associated  = 0x01,
        [Description("Working")]
        Working     = 0x02,
        [Description("Busy")]
        Busy        = 0x04,
        [Description("Virtual")]
        Virtual     = 0x08,
        [Description("Fault")]
        Fault       = 0x10,
    }
}
