/*
 * Lists the ways signals of a virtual analog channel can be merged; only the first six members
 * carry display text.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Values follow declaration order (None = 0 up to Serialike2Lines = 11), so inserting a member
    /// shifts every later stored number.
    /// </summary>
    public enum AnalogDataUnionEnum
    {
        [Description("Without Merge")]
        None,
        [Description("Signals are Summed")]
        Summ,
        [Description("Parallel Signals")]
        Parallel,
        [Description("Multiplication Signals")]
        Mul,
        [Description("Division Signals")]
        Sub,
        [Description("Inverse of value")]
        Inverse,
        // Kinds of virtual channel that 019's configuration dialog creates and names.
        VALUE,
        FUNCTION,
        Copy,
        Avarage,
        Parallel2Lines,
        Serialike2Lines
    }
}
