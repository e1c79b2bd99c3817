/*
 * Names the two contact kinds of a digital output, NO as 0 and NC as 1.
 */
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
    public enum DigitalOutputTypeEnum
    {
        [Description("Normal Opened")]
        NO,
        [Description("Normal Closeds")]
        NC,
    }
}
