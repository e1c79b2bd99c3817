/*
 * Picks OR, AND or XOR for combining discrete signals, numbered 0 to 2.
 */
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
    public enum DiscreteSignalsCombineEnum
    {
        [Description("OR")]
        OR,
        [Description("AND")]
        AND,
        [Description("XOR")]
        XOR,
    }
}
