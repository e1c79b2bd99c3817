/*
 * Flags for the kind of a virtual channel and the phase or line it covers, each with a short
 * Symbol and display text through attributes.
 */
using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// None is 0x0001, not 0, so a default-initialized value (0) matches no member, and
    /// HasFlag(None) tests a real bit.
    /// </summary>
    [Flags]
    public enum VirtualTypeEnum
    {
        /// <summary>
        /// None, Global, Group and VIRTUAL all have an empty Symbol, so the symbol alone cannot
        /// tell them apart.
        /// </summary>
        [Symbol("")]
        [System.ComponentModel.Description("None")]
        None        = 0x0001,
        [Symbol("")]
        [System.ComponentModel.Description("Global")]
        Global      = 0x0002,
        [System.ComponentModel.Description("Group")]
        [Symbol("")]
        Group       = 0x0004,
        /// <summary>
        /// Kinds combine by OR, e.g. PahseA | PahseB = 0x0018. Pahse0 uses the symbol "o" and
        /// Symmetrical0 uses "0", which keeps the two distinct.
        /// </summary>
        [Symbol("a")]
        [System.ComponentModel.Description("A")]
        PahseA      = 0x0008,
        [System.ComponentModel.Description("B")]
        [Symbol("b")]
        PahseB      = 0x0010,
        [System.ComponentModel.Description("C")]
        [Symbol("c")]
        PahseC      = 0x0020,
        [System.ComponentModel.Description("0")]
        [Symbol("o")]
        Pahse0      = 0x0040,
        [Symbol("ab")]
        [System.ComponentModel.Description("AB")]
        LineAB      = 0x0080,
        [System.ComponentModel.Description("BC")]
        [Symbol("bc")]
        LineBC      = 0x0100,
        [System.ComponentModel.Description("CA")]
        [Symbol("ca")]
        LineCA      = 0x0200,
        [Symbol("1")]
        [System.ComponentModel.Description("Symmetrical1")]
        Symmetrical1= 0x0400,
        [Symbol("2")]
        [System.ComponentModel.Description("Symmetrical2")]
        Symmetrical2= 0x0800,
        [Symbol("0")]
        [System.ComponentModel.Description("Symmetrical0")]
        Symmetrical0= 0x1000,
        [System.ComponentModel.Description("ABC")]
        [Symbol("abc")]
        ABC         = 0x2000,
        [Symbol("DC")]
        [System.ComponentModel.Description("DC")]
        PhaseDC     = 0x4000,
        // A virtual channel made by hand in 019's configuration dialog.
        [Symbol("")]
        VIRTUAL = 0x8000,
    }
}
