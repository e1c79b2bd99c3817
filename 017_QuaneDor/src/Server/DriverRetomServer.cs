/*
 * Presents a device driver through IDriver in one of two modes, chosen by the constructor. Given a
 * RetomDriver, it re-raises each of that driver's events with itself as sender and reads every
 * state property straight from the driver. Given only a Retom, state comes from private cached
 * fields instead. LowLevelInit seeds those fields from XML attributes, and the *EventResive
 * overrides keep them current while turning incoming XML messages into the same IDriver events.
 * Every parameterless command overload forwards to a same-named overload with a trailing null
 * argument.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using QuaneDor.Driver;
using QuaneDor.Info;

namespace QuaneDor.Server
{
    /// <summary>
    /// Драйвер устройства для программы (IDriver) поверх DriverPool. С драйвером RetomDriver он
    /// держит устройство сам и предоставляет его другим программам по именованному каналу;
    /// без драйвера он клиент канала: команды уходят программе, держащей устройство, а ее
    /// события приходят сюда.
    /// </summary>
    public class DriverRetomServer : DriverPool, IDriver
    {
        /// <summary>
        /// These cached flags are read only when _retomDriver is null. They start false until
        /// LowLevelInit or an incoming event sets them.
        /// </summary>
        private bool _isConnected;
        private bool _isPowerOn;
        private bool _isStarted;
        private bool _isFault;
        private bool _isDemoMode;
        private bool _isAllowCurrentOverload;

        /// <summary>
        /// The device given to the client constructor, which Retom returns when there is no local
        /// driver.
        /// </summary>
        private readonly Retom _retom;

        /// <summary>
        /// Клиент канала giud для устройства retom
        /// </summary>
        public DriverRetomServer(string giud, Retom retom)
            : base(true, giud)
        {
            // No event subscriptions are made here, because in this mode the events arrive through
            // the *EventResive overrides below.
            _retom = retom;
        }

        /// <summary>
        /// Сервер канала giud с драйвером устройства
        /// </summary>
        public DriverRetomServer(string giud, RetomDriver driver)
            : base(false, giud, driver)
        {
            // Each handler re-raises with this object as sender, so subscribers never see the
            // inner driver. Nothing here unsubscribes, so the driver keeps this object reachable
            // for as long as the driver lives.
            driver.RetomEvent += (s, e) => Raise(RetomEvent, e);
            driver.StartEvent += (s, e) => Raise(StartEvent, e);
            driver.StopEvent += (s, e) => Raise(StopEvent, e);
            driver.ADCEvent += (s, e) => Raise(ADCEvent, e);
            driver.RetomFaults += (s, e) => Raise(RetomFaults, e);
            driver.StateRetom += (s, e) => Raise(StateRetom, e);
            driver.EventResult += (s, e) => Raise(EventResult, e);
            driver.ChangeDigitalInput += (s, e) => Raise(ChangeDigitalInput, e);
            driver.ChangeDigitalOutput += (s, e) => Raise(ChangeDigitalOutput, e);
            driver.CurrentBankChangeEvent += (s, e) => Raise(CurrentBankChangeEvent, e);
            driver.MasterSlaveSyncEvent += (s, e) => Raise(MasterSlaveSyncEvent, e);
            driver.ProgressChanged += (s, e) => Raise(ProgressChanged, e);
            driver.EventStateRetom += (s, e) => Raise(EventStateRetom, e);
        }

        /// <summary>
        /// Драйвер устройства, если устройство держит эта программа
        /// </summary>
        internal RetomDriver _retomDriver
        {
            // Every state getter below tests this for null to choose between the driver and the
            // cached fields.
            get { return RetomDriver; }
        }

        /// <summary>
        /// Подключен ли канал к программе, держащей устройство (для клиента)
        /// </summary>
        public bool IsPipeConnected
        {
            // This is the base class's pipe connection, not the device connection, which
            // IDriver.IsConnected reports.
            get { return IsConnected; }
        }

        /// <summary>
        /// The event's current delegate is passed in as an argument, so the null check and the call
        /// act on the same snapshot. An event with no subscribers is null and is skipped.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
                handler(this, args);
        }

        #region IDriver events

        public event EventHandler<RetomEventArgs> RetomEvent;
        public event EventHandler<RetomStartStopEventArgs> StartEvent;
        public event EventHandler<RetomStartStopEventArgs> StopEvent;
        public event EventHandler<RetomADCEventArgs> ADCEvent;
        public event EventHandler<RetomFaultArgs> RetomFaults;
        public event EventHandler<RetomStateArgs> StateRetom;
        public event EventHandler<RetomEventResultArgs> EventResult;
        public event EventHandler<DigitalInputEventArg> ChangeDigitalInput;
        public event EventHandler<DigitalOutputEventArg> ChangeDigitalOutput;
        public event EventHandler<ChangeCurrentBankEventArgs> CurrentBankChangeEvent;
        public event EventHandler<RetomStateArgs> MasterSlaveSyncEvent;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<EventStateRetomArgs> EventStateRetom;

        #endregion

        #region IDriver state

        /// <summary>
        /// Implemented explicitly because the base class already has an IsConnected member for the
        /// pipe, so the device connection is visible only through an IDriver reference.
        /// </summary>
        bool IDriver.IsConnected
        {
            get { return _retomDriver != null ? _retomDriver.IsConnected : _isConnected; }
        }

        public bool IsPowerOn
        {
            get { return _retomDriver != null ? _retomDriver.IsPowerOn : _isPowerOn; }
        }

        public bool IsStarted
        {
            get { return _retomDriver != null ? _retomDriver.IsStarted : _isStarted; }
        }

        public bool IsFault
        {
            get { return _retomDriver != null ? _retomDriver.IsFault : _isFault; }
        }

        public bool IsDemoMode
        {
            get { return _retomDriver != null ? _retomDriver.IsDemoMode : _isDemoMode; }
            // The value is always cached and is also pushed to the driver when one exists. In
            // driver mode the getter still reads the driver, so the cache matters only in the
            // other mode.
            set
            {
                _isDemoMode = value;
                if (_retomDriver != null)
                    _retomDriver.IsDemoMode = value;
            }
        }

        public bool IsAllowCurrentOverload
        {
            get { return _retomDriver != null ? _retomDriver.IsAllowCurrentOverload : _isAllowCurrentOverload; }
            // The value is cached, then handed to SetAllowCurrentsOverload with a null last
            // argument, whichever mode is active.
            set
            {
                _isAllowCurrentOverload = value;
                SetAllowCurrentsOverload(value, null);
            }
        }

        public Retom Retom
        {
            get { return _retomDriver != null ? _retomDriver.Retom : _retom; }
        }

        /// <summary>
        /// Состояние драйвера, полученное клиентом при подключении
        /// </summary>
        protected override void LowLevelInit(XElement elem)
        {
            // A null element leaves all cached flags as they were.
            if (elem == null)
                return;
            // IsAllowCurrentOverload is not read from the element, so its cache keeps whatever was
            // last set.
            _isConnected = ReadBool(elem, "IsConnected");
            _isPowerOn = ReadBool(elem, "IsPowerOn");
            _isStarted = ReadBool(elem, "IsStarted");
            _isFault = ReadBool(elem, "IsFault");
            _isDemoMode = ReadBool(elem, "IsDemoMode");
        }

        private static bool ReadBool(XElement elem, string name)
        {
            XAttribute atr = elem.Attribute(name);
            // A missing attribute reads as false. XmlConvert.ToBoolean accepts only "true",
            // "false", "1" or "0" after trimming whitespace; for example, "True" throws
            // FormatException.
            return atr != null && XmlConvert.ToBoolean(atr.Value);
        }

        #endregion

        #region IDriver commands without post action

        /// <summary>
        /// Each wrapper calls the overload with a trailing null argument and returns that
        /// overload's result unchanged.
        /// </summary>
        public bool Connect(RetomDriver.sRetomAddress address) { return Connect(address, null); }
        public bool Disconnect() { return Disconnect(null); }
        public bool PowerOn() { return PowerOn(null); }
        public bool PowerOff() { return PowerOff(null); }
        public bool SendManualBanks(string sQuery) { return SendManualBanks(sQuery, null); }
        public bool SendSequencerBanks(bool bNewData, string banks) { return SendSequencerBanks(bNewData, banks, null); }
        public bool SendSequencerBanks_Programm(bool bNewData, string banks) { return SendSequencerBanks_Programm(bNewData, banks, null); }
        public bool SendSequencerBanks_Start() { return SendSequencerBanks_Start(null); }
        public bool StopProcess() { return StopProcess(null); }
        public bool SetADCSettings(OscilloscopeSettingsStructure settings) { return SetADCSettings(settings, null); }
        public bool SetAuxDCSettings(bool bEnable, double dU) { return SetAuxDCSettings(bEnable, dU, null); }
        public bool SetPowerSynchronization(bool IsSynchronizationOn) { return SetPowerSynchronization(IsSynchronizationOn, null); }
        public bool SetInContactSynchronization(bool isSynchronizationOn, int inContactIndex) { return SetInContactSynchronization(isSynchronizationOn, inContactIndex, null); }
        public bool SetWorkWithoutFaults(bool bDisableAllAvary, bool bDisableAvaryI_notConnect) { return SetWorkWithoutFaults(bDisableAllAvary, bDisableAvaryI_notConnect, null); }
        public bool OutRetomStringCommand(string command) { return OutRetomStringCommand(command, null); }
        public bool SetSyncMasterSlave(byte mode) { return SetSyncMasterSlave(mode, null); }

        /// <summary>
        /// Each coefficient defaults to 1.0 when the caller omits it.
        /// </summary>
        public void SetModeTriangle(byte byTriangleModeUa1, byte byTriangleModeUb1, byte byTriangleModeUc1, double dK_3U0 = 1.0, double dK_Uni = 1.0, double dK_Ufk = 1.0, double dK_Uif = 1.0, double dK_Uik = 1.0)
        {
            SetModeTriangle(byTriangleModeUa1, byTriangleModeUb1, byTriangleModeUc1, dK_3U0, dK_Uni, dK_Ufk, dK_Uif, dK_Uik, null);
        }

        #endregion

        #region Events from the program holding the device (client side)

        /// <summary>
        /// Returns the first child element of query. It returns null when query is null or has no
        /// child elements.
        /// </summary>
        private static XElement Content(XElement query)
        {
            return query != null ? query.Elements().FirstOrDefault() : null;
        }

        protected override void ConnectedRetomDriverEventResive(XElement query, XElement xroot)
        {
            // The flag is set before raising, so handlers that read IDriver.IsConnected in client
            // mode already see the new state.
            _isConnected = true;
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Connected, null));
        }

        protected override void DisconnectedRetomDriverEventResive(XElement query, XElement xroot)
        {
            // A disconnect also clears the power flag. IsStarted and IsFault keep their values.
            _isConnected = false;
            _isPowerOn = false;
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Disconnected, null));
        }

        protected override void PowerOnRetomDriverEventResive(XElement query, XElement xroot)
        {
            _isPowerOn = true;
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.PowerOn, null));
        }

        protected override void PowerOffRetomDriverEventResive(XElement query, XElement xroot)
        {
            _isPowerOn = false;
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.PowerOff, null));
        }

        protected override void StartedRetomDriverEventResive(XElement query, XElement xroot)
        {
            _isStarted = true;
            // query.Value is the concatenated text of query and all its descendants, and it
            // becomes the event payload. A null query would throw here, unlike in Content.
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Started, query.Value));
        }

        protected override void StopedRetomDriverEventResive(XElement query, XElement xroot)
        {
            _isStarted = false;
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Stoped, query.Value));
        }

        protected override void StartRetomDriverEventResive(XElement query, XElement xroot)
        {
            // The arguments are built with defaults, then filled from the message's first child
            // element.
            var args = new RetomStartStopEventArgs(0, true, 0);
            args.FromXElement(Content(query));
            Raise(StartEvent, args);
        }

        protected override void StopRetomDriverEventResive(XElement query, XElement xroot)
        {
            var args = new RetomStartStopEventArgs(0, false, 0);
            args.FromXElement(Content(query));
            Raise(StopEvent, args);
        }

        protected override void ChangeDigitalInputRetomDriverEventResive(XElement query, XElement xroot)
        {
            var args = new DigitalInputEventArg();
            args.FromXElement(Content(query));
            Raise(ChangeDigitalInput, args);
        }

        protected override void ChangeDigitalOutputRetomDriverEventResive(XElement query, XElement xroot)
        {
            var args = new DigitalOutputEventArg();
            args.FromXElement(Content(query));
            Raise(ChangeDigitalOutput, args);
        }

        protected override void StateRetomDriverEventResive(XElement query, XElement xroot)
        {
            Raise(StateRetom, new RetomStateArgs(query.Value));
        }

        protected override void FaultRetomDriverEventResive(XElement query, XElement xroot)
        {
            // In this file only LowLevelInit can reset _isFault to false.
            _isFault = true;
            Raise(RetomFaults, new RetomFaultArgs(query.Value));
        }

        protected override void ADCRetomDriverEventResive(XElement query, XElement xroot)
        {
            // The same text is passed as both constructor arguments.
            Raise(ADCEvent, new RetomADCEventArgs(query.Value, query.Value));
        }

        protected override void DefaultRetomDriverEventResive(XElement query, XElement xroot)
        {
            XElement content = Content(query);
            RetomStatusEnum signal;
            // The signal name comes from the Value attribute of the first child. For example, <x
            // Value="PowerOn">...</x> gives RetomStatusEnum.PowerOn. Enum.TryParse also accepts
            // numeric text and is case-sensitive here. A missing child, a missing attribute or an
            // unknown name drops the message without raising an event.
            if (content == null || content.Attribute("Value") == null || !Enum.TryParse(content.Attribute("Value").Value, out signal))
                return;
            object value = content.Value;
            // Only the three watchdog signals have their text deserialized into a WatchDogEvent.
            // Every other signal carries the raw text.
            if (signal == RetomStatusEnum.WatchDog_Start || signal == RetomStatusEnum.WatchDog_Stop || signal == RetomStatusEnum.WatchDog_TimeOut)
                value = WatchDogEvent.DeserializeString(content.Value);
            Raise(RetomEvent, new RetomEventArgs(signal, value));
        }

        protected override void ChangeCurrentBankRetomDriverEventResive(XElement query, XElement xroot, int ret = 0)
        {
            int index;
            // For example, text "5" raises the event with index 5, while "abc" or empty text
            // raises nothing.
            if (int.TryParse(query.Value, out index))
                Raise(CurrentBankChangeEvent, new ChangeCurrentBankEventArgs(index));
        }

        protected override void ResultRetomDriverEventResive(XElement query, XElement xroot, int ret = 0)
        {
            Raise(EventResult, new RetomEventResultArgs(query.Value));
        }

        protected override void MasterSlaveSyncRetomDriverEventResive(XElement query, XElement xroot, int ret = 0)
        {
            Raise(MasterSlaveSyncEvent, new RetomStateArgs(query.Value));
        }

        protected override void ProgressChangedEventResive(XElement query, XElement xroot, int ret = 0)
        {
            // A null result from Deserialize suppresses the event.
            var args = ProgressChangedEventArgs.Deserialize(Content(query));
            if (args != null)
                Raise(ProgressChanged, args);
        }

        protected override void EventStateRetomDriverEventResive(XElement query, XElement xroot, int ret = 0)
        {
            XElement content = Content(query);
            // The state element is the grandchild of query: the first child of the first child. It
            // is turned back into a string for EmergencyStateRetom.Deserialize, and no event is
            // raised when it is absent.
            XElement state = content != null ? content.Elements().FirstOrDefault() : null;
            if (state != null)
                Raise(EventStateRetom, new EventStateRetomArgs(EmergencyStateRetom.Deserialize(state.ToString())));
        }

        #endregion
    }
}
