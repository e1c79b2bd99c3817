/*
 * Names device models with numbers equal to their model codes, plus Auto as 0 and Other as -1.
 */
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Display text comes from the Description attribute, not from the member name, so Retom52 is
    /// shown as "51 NET". Other has no Description.
    /// </summary>
    public enum RetomTypeEnum
    {
        [System.ComponentModel.Description("Auto")]
        Auto    = 0,
        [System.ComponentModel.Description("51 USB")]
        Retom51 = 51,
        [System.ComponentModel.Description("51 NET")]
        Retom52 = 52,
        [System.ComponentModel.Description("54 NET")]
        Retom54 = 54,
        [System.ComponentModel.Description("61 USB")]
        Retom61 = 61,
        [System.ComponentModel.Description("61 NET")]
        Retom62 = 62,
        [System.ComponentModel.Description("61 NET")]
        Retom71 = 71,
        [System.ComponentModel.Description("61850")]
        Retom61850 = 61850,
        // Any other device; never offered as a choice.
        Other = -1
    };
}
