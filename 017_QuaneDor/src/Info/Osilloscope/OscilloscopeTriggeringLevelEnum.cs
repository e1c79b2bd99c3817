/*
 * Chooses between a rising (0) and a falling (1) edge.
 */
namespace QuaneDor.Info.Osilloscope
{
    public enum OscilloscopeTriggeringLevelEnum
    {
        RisingEdge = 0x00,
        FallingEdge = 0x01
    }
}
