/*
 * Kinds of range, each with a Description attribute holding its symbol, such as ± for Symmetrical.
 */
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Ranges
{
    public enum RangeType
    {
        [Description("[ ]")]
        Normal,
        [Description("±")]
        Symmetrical,
        [Description("∞")]
        Full,
        [Description(">")]
        Greater,
        [Description("<")]
        Lesser
    }
}
