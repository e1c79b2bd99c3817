/*
 * Switches the oscilloscope trigger Off (0) or On (1).
 */
namespace QuaneDor.Info.Base
{
    public enum OscillTriggerEnum
    {
        [System.ComponentModel.Description("Off")]
        Off = 0x0000,
        [System.ComponentModel.Description("On")]
        On = 0x0001
    }
}
