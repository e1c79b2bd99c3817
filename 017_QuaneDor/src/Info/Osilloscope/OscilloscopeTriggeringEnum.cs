/*
 * Selects what starts an oscilloscope capture, coded 0 to 3.
 */
namespace QuaneDor.Info.Osilloscope
{
    public enum OscilloscopeTriggeringEnum
    {
        NoTrigger       = 0x00,
        LevelTrigger    = 0x01,
        BinaryInputTrigger = 0x02,
        ExternalTrigger = 0x03
    }
}
