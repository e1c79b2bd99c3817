/*
 * Flags for the kind of a signal or channel. The first seven members carry a symbol, display text
 * and unit through attributes.
 */
using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Типи сигналів
    /// </summary>
    [Flags]
    public enum SourceTypeEnum
    {
        /// <summary>
        /// Kinds combine by OR, e.g. Current | Voltage = 0x0003.
        /// </summary>
        [Symbol("")]
        [System.ComponentModel.Description("None")]
        [InfoAttribute("")]
        None        = 0x0000,
        [Symbol("I")]
        [System.ComponentModel.Description("Current")]
        [InfoAttribute("A")]
        Current     = 0x0001,
        [Symbol("U")]
        [System.ComponentModel.Description("Voltage")]
        [InfoAttribute("V")]
        Voltage     = 0x0002,
        [InfoAttribute("Phi")]
        [Symbol("Phi")]
        [System.ComponentModel.Description("Phase")]
        Phase       = 0x0004,
        [System.ComponentModel.Description("Freq")]
        [Symbol("F")]
        [InfoAttribute("Hz")]
        Freq        = 0x0008,
        [Symbol("P")]
        [System.ComponentModel.Description("Power")]
        [InfoAttribute("VA")]
        Power       = 0x0010,
        [System.ComponentModel.Description("Impedance")]
        [Symbol("Z")]
        [InfoAttribute("Om")]
        Impedance   = 0x0020,
        // Sources of a channel and filters that 019's configuration dialog uses.
        Manual = 0x0040,
        /// <summary>
        /// From Manual onward, members carry no Symbol, Description or InfoAttribute, so attribute
        /// lookups find nothing for them.
        /// </summary>
        RetTN = 0x0080,
        Modbus = 0x0100,
        IEC = 0x0200,
        // Test modes of 016's analog-output editor.
        ImpendanceAutoCalibrovka = 0x0400,
        PowerPhaseCorrection = 0x0800,
        /// <summary>
        /// Any sets every bit except the sign bit, so (x &amp; Any) is nonzero for any nonzero x,
        /// while HasFlag(Any) needs all 31 bits. All has the same value.
        /// </summary>
        Any = 0x7FFFFFFF,
        All = Any,
        
    }
}
