/*
 * Flags for add-on kinds a device may have; no member is 0, and Auto takes the lowest bit.
 */
using System;

namespace QuaneDor.Info.Enums
{
    [Flags]
    public enum RetomAddonsEnum
    {
        Auto = 0x0001,
        Ret6432 = 0x0002,
        Ret61850 = 0x0004,
        Retom61850 = 0x0008,
        Ret10 = 0x0010,
        RetTN = 0x0020,
    }
}
