/*
 * Adds string constants for device states and event kinds to the XML names inherited from
 * XMLBaseElements.
 */
namespace QuaneDor.Server
{
    /// <summary>
    /// Because these are const, their values are copied into each assembly that uses them, so a
    /// changed string reaches other assemblies only after they are rebuilt.
    /// </summary>
    public class XMLElements : RetBase.Threading.PipePool.XMLBaseElements
    {
        public const string RetomIsConnected = "IsConnected";
        public const string RetomIsDisconnected = "IsDisconnected";
        public const string RetomIsPowerOn = "IsPowerOn";
        public const string RetomIsPowerOff = "IsPowerOff";
        public const string RetomIsDemoMode = "IsDemoMode";
        public const string RetomIsStarted = "IsStarted";
        public const string RetomIsStoped = "IsStoped";
        public const string RetomEventStart = "EventStart";
        public const string RetomEventStop = "EventStop";
        public const string RetomEventDefault = "EventDefault";
        public const string RetomChangeDigitalInput = "ChangeDigitalInput";
        public const string RetomChangeDigitalOutput = "ChangeDigitalOutput";
        public const string RetomEventState = "EventState";
        public const string RetomEventADC = "ADC";
        public const string RetomEventFault = "Fault";
        /// <summary>
        /// RetomEvents and RetomEvent differ only by the trailing s, so picking the wrong one still
        /// compiles to a valid but different name.
        /// </summary>
        public const string RetomEvents = "RetomEvents";
        public const string RetomEvent = "RetomEvent";
        public const string RetomEventInfo = "Info";
    }
}
