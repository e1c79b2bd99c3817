/*
 * Chooses how digital channels are merged: none, OR or AND, numbered 0 to 2.
 */
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
    public enum DigitalIOUnionEnum
    {
        [Description("Without Merge")]
        None,
        [Description("OR")]
        OR,
        [Description("AND")]
        AND,
    }
}
