/*
 * Selects the oscilloscope capture mode, with explicit values 0 to 2.
 */
using System;

namespace QuaneDor.Info.Osilloscope
{
    public enum OscilloscopeModeEnum
    {
        Single  = 0x00,
        Waiting = 0x01,
        Immediately = 0x02
    }
}
