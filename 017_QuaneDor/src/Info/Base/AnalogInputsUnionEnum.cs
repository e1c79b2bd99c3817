/*
 * Offers three ways to combine analog inputs, numbered 0 to 2 in order, each with display text.
 */
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
    public enum AnalogInputsUnionEnum
    {
        [Description("Without Union")]
        None,
        [Description("Signals are Summed")]
        Summ,
        [Description("Subtraction of signals")]
        Sub
    }
}
