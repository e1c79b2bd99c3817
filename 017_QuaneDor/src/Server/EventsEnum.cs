/*
 * Event codes 0 to 19 with explicit values. State notices prefixed Is come first (0 to 6), then
 * Event and change notices. EventStateRetom is last at 19, after ProgressChanged.
 */
namespace QuaneDor.Server
{
    public enum EventsEnum
    {
        IsConnected = 0, 
        IsDisconnected = 1, 
        IsPowerOn = 2, 
        IsPowerOff = 3, 
        IsDemoMode = 4,
        IsStarted = 5,
        IsStoped = 6,
        EventStart = 7, 
        EventStop = 8,
        EventDefault = 9,
        ChangeDigitalInput = 10,
        ChangeDigitalOutput = 11,
        EventState = 12,
        EventADC = 13,
        EventFault = 14,
        EventChangeCurrentBank = 15,
        EventResult = 16,
        EventSyncMasterSlaveReady = 17,
        ProgressChanged = 18,
        EventStateRetom = 19
    }
}
