/*
 * Wraps one device's CZRetExDoc so that queued commands on the worker thread and direct queries on
 * the caller's thread never use it at the same time: both go through _zlock, and Dispose takes the
 * same lock before destroying it. Push only enqueues a command and wakes the worker, so a true
 * result means the command was queued, not that it ran. The outcome reaches callers through
 * RetomEvent statuses, the cached flags and the optional post action. The connection, power and
 * start flags are set from command results and from the program's start/stop callback. They are
 * cleared on a successful disconnect and on disposal. The constructor attaches the program's
 * events and starts the worker, and Dispose stops it.
 */
using System;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Driver.Pool;
using QuaneDor.Info;
using QuaneDor.Loging;
using ZRetEx;

namespace QuaneDor.Driver
{
    /// <summary>
    /// Драйвер одного устройства поверх программы-драйвера ZRetEx (CZRetExDoc). Команды ставятся
    /// в очередь и выполняются по одной в рабочем потоке драйвера; после каждой выполняется
    /// действие, переданное вызывающим. События программы-драйвера переводятся в события IDriver.
    /// </summary>
    public class RetomDriver : IDriver, IDriverInternal, IDisposable
    {
        #region Nested types

        /// <summary>
        /// Адрес устройства для подключения
        /// </summary>
        public struct sRetomAddress
        {
            public string IPAddress;
            public byte TypeRetom;
            public byte TypeConnect;
        }

        /// <summary>
        /// Тип подключения, как его понимает программа-драйвер
        /// </summary>
        public enum ConnectTypeEnum : byte
        {
            COM = 0,
            USB = 1,
            NET = 2
        }

        #endregion

        #region Fields

        /// <summary>
        /// The device whose auxiliary DC channels SetAuxDCSettings updates and which the Retom
        /// property exposes.
        /// </summary>
        private readonly Retom _retom;
        /// <summary>
        /// Set to null only in Dispose; Push and Call check for null, so after disposal nothing
        /// reaches the destroyed driver program.
        /// </summary>
        private CZRetExDoc _zretex;
        /// <summary>
        /// Held by the worker while a command runs, by Call and by Dispose, so only one thread uses
        /// _zretex at a time. It is a Monitor lock, so an event handler running on the worker can
        /// still use Call without blocking itself.
        /// </summary>
        private readonly object _zlock = new object();
        /// <summary>
        /// Pending commands; each slot carries the command and, in commandData, the post action to
        /// run after it.
        /// </summary>
        private readonly CommandPool _commands = new CommandPool(256);
        /// <summary>
        /// Wakes the worker as soon as Push adds a command, so it does not wait out its 100 ms
        /// poll.
        /// </summary>
        private readonly AutoResetEvent _commandSignal = new AutoResetEvent(false);
        private Thread _worker;
        /// <summary>
        /// Cleared only by Dispose; this ends the worker loop and makes Push refuse new commands.
        /// </summary>
        private volatile bool _isWorking;

        /// <summary>
        /// Written by the worker and by the program's callbacks and read from other threads, hence
        /// volatile.
        /// </summary>
        private volatile bool _isConnected;
        private volatile bool _isPowerOn;
        private volatile bool _isStarted;
        /// <summary>
        /// Set by the fault callback; nothing in this class sets it back to false, not even
        /// Disconnect or Dispose.
        /// </summary>
        private volatile bool _isFault;
        private bool _isDemoMode;
        private bool _isAllowCurrentOverload;

        #endregion

        #region Events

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

        #region Constructor

        public RetomDriver(Retom retom)
        {
            _retom = retom;
            // COM-активация заменена прямым созданием класса программы-драйвера
            _zretex = new CZRetExDoc();
            // Created once here; Dispose destroys it with DestroyRetomDriver after disconnecting.
            _zretex.CreateRetomDriver();
            _zretex.EventStartStopPocess += ZRetEx_EventStartStopPocess;
            _zretex.EventProgress += ZRetEx_EventProgress;
            _zretex.EventCurrentBank += ZRetEx_EventCurrentBank;
            _zretex.EventChangeContacts += ZRetEx_EventChangeContacts;
            _zretex.EventChangeOutContacts += ZRetEx_EventChangeOutContacts;
            _zretex.EventADCReady += ZRetEx_EventADCReady;
            _zretex.EventAvaryXML += ZRetEx_EventAvaryXML;
            _zretex.EventResult += ZRetEx_EventResult;
            _zretex.EventStateRetom += ZRetEx_EventStateRetom;
            _zretex.EventStateRetomXML += ZRetEx_EventStateRetomXML;
            _zretex.EventSynhro_Master_Slave_Ready += ZRetEx_EventSynhro_Master_Slave_Ready;
            _zretex.EventCloseSpecialProgram += ZRetEx_EventCloseSpecialProgram;

            // Set before the thread starts, otherwise the loop condition would be false on entry
            // and the worker would exit at once.
            _isWorking = true;
            // A background thread does not keep the process alive if Dispose is never called.
            _worker = new Thread(WorkThread) { IsBackground = true, Name = "RetomDriver" };
            _worker.Start();
        }

        #endregion

        #region Properties

        public Retom Retom { get { return _retom; } }
        public bool IsConnected { get { return _isConnected; } }
        public bool IsPowerOn { get { return _isPowerOn; } }
        public bool IsStarted { get { return _isStarted; } }
        public bool IsFault { get { return _isFault; } }

        public bool IsDemoMode
        {
            get { return _isDemoMode; }
            set
            {
                // Setting the same value again raises no event; the flag is only stored and
                // reported, and no command goes to the device.
                if (_isDemoMode == value)
                    return;
                _isDemoMode = value;
                Raise(RetomEvent, new RetomEventArgs(value ? RetomStatusEnum.DemoModeOn : RetomStatusEnum.DemoModeOff, null));
            }
        }

        public bool IsAllowCurrentOverload
        {
            get { return _isAllowCurrentOverload; }
            set
            {
                _isAllowCurrentOverload = value;
                // There is no change check here, so every assignment queues a command, even with
                // the same value. The command's result is not reported to the caller.
                Push(z => z.SetAllowCurrentsOverload((byte)(value ? 1 : 0)) != 0, null);
            }
        }

        /// <summary>
        /// Код программы, работающей с устройством
        /// </summary>
        public long? Data { get; set; }

        #endregion

        #region Queue

        /// <summary>
        /// Returns false only after Dispose. Otherwise the command is queued and true is returned
        /// before it runs. The wrapper drops the command's own bool, so a failed device call shows
        /// only through logs, events or flags.
        /// </summary>
        private bool Push(Func<CZRetExDoc, bool> command, Action postCommandAction)
        {
            if (!_isWorking || _zretex == null)
                return false;
            _commands.PushSlot(new CommandPoolSlot { command = (z, d) => command(z), commandData = postCommandAction });
            _commandSignal.Set();
            return true;
        }

        private void WorkThread()
        {
            while (_isWorking)
            {
                // TakeSlot gives null on an empty queue; the worker then waits up to 100 ms for
                // the signal and checks _isWorking again.
                PoolSlot<CommandPoolSlot> slot = _commands.TakeSlot();
                if (slot == null)
                {
                    _commandSignal.WaitOne(100);
                    continue;
                }
                try
                {
                    // The command runs under the lock so it cannot overlap a Call from another
                    // thread or the teardown in Dispose.
                    lock (_zlock)
                    {
                        if (_zretex != null)
                            slot.Object.command(_zretex, slot.Object.commandData);
                    }
                    // The post action runs after the lock is released, whether the command
                    // succeeded, failed or was skipped because _zretex is null. If the command
                    // throws, the post action is skipped and the exception is only logged.
                    var postCommandAction = slot.Object.commandData as Action;
                    if (postCommandAction != null)
                        postCommandAction();
                }
                catch (Exception ex)
                {
                    // Logging and continuing keeps one failing command from stopping the worker
                    // for all later ones.
                    Logging.LogWriteException<RetomDriver>(ex);
                }
            }
        }

        /// <summary>
        /// Runs a query synchronously on the caller's thread and first waits for any command in
        /// progress. After disposal it returns default(T), such as 0 or null.
        /// </summary>
        private T Call<T>(Func<CZRetExDoc, T> call)
        {
            lock (_zlock)
                return _zretex != null ? call(_zretex) : default(T);
        }

        /// <summary>
        /// Handlers run on the raising thread. For statuses raised inside commands, that is the
        /// worker thread while it still holds _zlock.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
                handler(this, args);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Состояние драйвера для клиента, подключающегося по именованному каналу
        /// </summary>
        public XElement LowLevelInit()
        {
            // A snapshot of the cached flags, not a query to the device; XmlConvert writes each
            // bool as "true" or "false".
            return new XElement("LowLevelInit",
                new XAttribute("IsConnected", XmlConvert.ToString(IsConnected)),
                new XAttribute("IsPowerOn", XmlConvert.ToString(IsPowerOn)),
                new XAttribute("IsStarted", XmlConvert.ToString(IsStarted)),
                new XAttribute("IsFault", XmlConvert.ToString(IsFault)),
                new XAttribute("IsDemoMode", XmlConvert.ToString(IsDemoMode)));
        }

        /// <summary>
        /// Overloads without a post action pass null, so the worker runs only the command.
        /// </summary>
        public bool Connect(sRetomAddress address) { return Connect(address, null); }

        public bool Connect(sRetomAddress address, Action postCommandAction)
        {
            return Push(z =>
            {
                // The flag is overwritten with the result, so a failed reconnect also marks the
                // device as disconnected.
                _isConnected = z.ConnectRetom(address.TypeRetom, address.TypeConnect, address.IPAddress) != 0;
                if (_isConnected)
                {
                    // On success two statuses are raised in this order: Connected, then
                    // InitSucces.
                    Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Connected, null));
                    Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.InitSucces, null));
                }
                else
                {
                    this.LoggingConnectError();
                    Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.InitFailled, null));
                }
                return _isConnected;
            }, postCommandAction);
        }

        public bool Disconnect() { return Disconnect(null); }

        public bool Disconnect(Action postCommandAction)
        {
            return Push(z =>
            {
                // Flags are cleared only when the program reports success. On failure they keep
                // their values and the error is logged.
                bool res = z.DisconnectRetom() != 0;
                if (res)
                {
                    _isConnected = false;
                    _isPowerOn = false;
                    _isStarted = false;
                    Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Disconnected, null));
                }
                else
                    this.LoggingDisconnectError();
                return res;
            }, postCommandAction);
        }

        public bool PowerOn() { return PowerOn(null); }

        public bool PowerOn(Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.PowerOn() != 0;
                if (res)
                {
                    _isPowerOn = true;
                    Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.PowerOn, null));
                }
                else
                    this.LoggingPowerOnError();
                return res;
            }, postCommandAction);
        }

        public bool PowerOff() { return PowerOff(null); }

        public bool PowerOff(Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.PowerOff() != 0;
                if (res)
                {
                    _isPowerOn = false;
                    Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.PowerOff, null));
                }
                else
                    this.LoggingPowerOffError();
                return res;
            }, postCommandAction);
        }

        public bool SendTestObject(string sQuery, Action<string> postCommandAction)
        {
            // Captured by both lambdas: the command writes the answer and the post action, run
            // after it on the same worker thread, reads it. If the command is skipped because
            // _zretex is null, the post action receives null.
            string answer = null;
            return Push(z =>
            {
                bool res = z.OutRetomTestObject(sQuery, out answer) != 0;
                if (!res)
                    this.LoggingSendTestObjectError();
                return res;
            }, postCommandAction == null ? null : () => postCommandAction(answer));
        }

        public bool SendManualBanks(string sQuery) { return SendManualBanks(sQuery, null); }

        public bool SendManualBanks(string sQuery, Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.OutRetomManualBanks(sQuery) != 0;
                if (!res)
                    this.LoggingSendManualBanks();
                return res;
            }, postCommandAction);
        }

        public bool SendSequencerBanks(bool bNewData, string banks) { return SendSequencerBanks(bNewData, banks, null); }

        public bool SendSequencerBanks(bool bNewData, string banks, Action postCommandAction)
        {
            return Push(z =>
            {
                // bNewData reaches the program as 1 or 0.
                bool res = z.OutRetomSequenceBanks((byte)(bNewData ? 1 : 0), banks) != 0;
                if (!res)
                    this.LoggingSendSequenceBanks();
                return res;
            }, postCommandAction);
        }

        public bool SendSequencerBanks_Programm(bool bNewData, string banks) { return SendSequencerBanks_Programm(bNewData, banks, null); }

        public bool SendSequencerBanks_Programm(bool bNewData, string banks, Action postCommandAction)
        {
            return Push(z =>
            {
                // Sends through OutRetomSequenceBanksOnlyProgram instead of OutRetomSequenceBanks;
                // a failure logs the same message as SendSequencerBanks.
                bool res = z.OutRetomSequenceBanksOnlyProgram((byte)(bNewData ? 1 : 0), banks) != 0;
                if (!res)
                    this.LoggingSendSequenceBanks();
                return res;
            }, postCommandAction);
        }

        public bool SendSequencerBanks_Start() { return SendSequencerBanks_Start(null); }

        public bool SendSequencerBanks_Start(Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.OutRetomSequenceBanksStartProgram() != 0;
                if (!res)
                    this.LoggingSendSequenceBanks();
                return res;
            }, postCommandAction);
        }

        public bool StopProcess() { return StopProcess(null); }

        public bool StopProcess(Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.StopProcess() != 0;
                if (!res)
                    this.LoggingStopProcessError();
                return res;
            }, postCommandAction);
        }

        public bool SetADCSettings(OscilloscopeSettingsStructure settings) { return SetADCSettings(settings, null); }

        public bool SetADCSettings(OscilloscopeSettingsStructure settings, Action postCommandAction)
        {
            // A null settings object queues nothing and returns false.
            if (settings == null)
                return false;
            // Serialized now, on the caller's thread, so later changes to settings do not affect
            // the queued command.
            string xml = settings.XSerialize().ToString();
            // Logged before queueing, so the entry appears even if Push refuses the command.
            this.LoggingSetADCSettings(settings.IsOscillEnabled == true, settings.FullComtradeFileName);
            return Push(z =>
            {
                bool res = z.SetADCSettings(xml) != 0;
                if (res)
                    this.LoggingSetOscilloscopeComplite();
                else
                    this.LoggingSetADCSettingsError();
                return res;
            }, postCommandAction);
        }

        public bool SetAuxDCSettings(bool bEnable, double dU) { return SetAuxDCSettings(bEnable, dU, null); }

        public bool SetAuxDCSettings(bool bEnable, double dU, Action postCommandAction)
        {
            if (bEnable)
                this.LoggingSetAuxDCOnSettings(dU);
            else
                this.LoggingSetAuxDCOffSettings();
            return Push(z =>
            {
                bool res = z.SetAuxDC((byte)(bEnable ? 1 : 0), dU) != 0;
                if (res)
                {
                    // Channel statuses change only after the program accepts the setting: Run when
                    // enabled, NC when disabled, for every auxiliary DC channel of the device.
                    foreach (var chanel in _retom.RetomAuxDCChanels)
                        chanel.ChanelStatus = bEnable ? Info.Base.AnalogChanelStatusEnum.Run : Info.Base.AnalogChanelStatusEnum.NC;
                    if (bEnable)
                        this.LoggingSetAuxDCOnComplite();
                    else
                        this.LoggingSetAuxDCOffComplite();
                }
                return res;
            }, postCommandAction);
        }

        public bool SetPowerSynchronization(bool IsSynchronizationOn) { return SetPowerSynchronization(IsSynchronizationOn, null); }

        public bool SetPowerSynchronization(bool IsSynchronizationOn, Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.SetPowerSynchronization((byte)(IsSynchronizationOn ? 1 : 0)) != 0;
                if (!res)
                    this.LoggingPowerSynchronizationError();
                return res;
            }, postCommandAction);
        }

        public bool SetInContactSynchronization(bool isSynchronizationOn, int inContactIndex) { return SetInContactSynchronization(isSynchronizationOn, inContactIndex, null); }

        public bool SetInContactSynchronization(bool isSynchronizationOn, int inContactIndex, Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.SetInContactSynchronization((byte)(isSynchronizationOn ? 1 : 0), inContactIndex) != 0;
                if (!res)
                    this.LoggingInContactSynchronizationError();
                return res;
            }, postCommandAction);
        }

        public bool SetWorkWithoutFaults(bool bDisableAllAvary, bool bDisableAvaryI_notConnect) { return SetWorkWithoutFaults(bDisableAllAvary, bDisableAvaryI_notConnect, null); }

        public bool SetWorkWithoutFaults(bool bDisableAllAvary, bool bDisableAvaryI_notConnect, Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.SetWorkWithoutFaults((byte)(bDisableAllAvary ? 1 : 0), (byte)(bDisableAvaryI_notConnect ? 1 : 0)) != 0;
                if (!res)
                    this.LoggingWorkWithoutFaultsError();
                return res;
            }, postCommandAction);
        }

        public bool OutRetomStringCommand(string command) { return OutRetomStringCommand(command, null); }

        public bool OutRetomStringCommand(string command, Action postCommandAction)
        {
            return Push(z =>
            {
                bool res = z.OutRetomStringCommand(command) != 0;
                if (!res)
                    this.LoggingOutRetomStringCommandError(command);
                return res;
            }, postCommandAction);
        }

        public bool SetSyncMasterSlave(byte mode) { return SetSyncMasterSlave(mode, null); }

        public bool SetSyncMasterSlave(byte mode, Action postCommandAction)
        {
            // A failure here is neither logged nor raised as an event; the result only feeds the
            // discarded bool.
            return Push(z => z.SetSyncMasterSlave(mode) != 0, postCommandAction);
        }

        public int GetRetomNumber()
        {
            int res = Call(z => z.GetRetomNumber());
            // Zero is treated as failure and logged, including the 0 that Call returns after
            // disposal.
            if (res == 0)
                this.LoggingGetRetomNumberCommandError();
            return res;
        }

        public Tuple<string, string> GetRetomFirmwareVersion()
        {
            return Call(z =>
            {
                string version, required;
                // Null means the program reported failure or the driver is disposed. Otherwise the
                // tuple holds the two returned strings in the order version, required.
                return z.GetRetomFirmwareVersion(out version, out required) != 0 ? new Tuple<string, string>(version, required) : null;
            });
        }

        public string UpdateRetomFirmware()
        {
            // Blocks the caller, and any queued command, until the program call returns. The
            // return code is ignored and only the answer string is passed back.
            return Call(z =>
            {
                string answer;
                z.UpdateRetomFirmware(out answer);
                return answer;
            });
        }

        public void UpdateRetomFirmware(Action<string> postCommandAction)
        {
            string answer = null;
            // The post action receives the answer after the call. Push's result is discarded, so
            // on a disposed driver the command is silently dropped and the post action never runs.
            Push(z => z.UpdateRetomFirmware(out answer) != 0, postCommandAction == null ? null : () => postCommandAction(answer));
        }

        public void SetContactBounceTime(int tick) { SetContactBounceTime(tick, null); }

        public void SetContactBounceTime(int tick, Action postCommandAction)
        {
            Push(z => z.SetContactBounceTime(tick) != 0, postCommandAction);
        }

        public string ListOfOldSpecialDlls()
        {
            return Call(z =>
            {
                string list;
                z.ListOfOldSpecialDlls(out list);
                return list;
            });
        }

        public void RunSpecialOldDll(string dll) { RunSpecialOldDll(dll, null); }

        public void RunSpecialOldDll(string dll, Action postCommandAction)
        {
            Push(z => z.RunSpecialOldDll(dll) != 0, postCommandAction);
        }

        /// <summary>
        /// The defaults of 1.0 for the coefficients apply only through this overload; the queued
        /// overload requires all of them.
        /// </summary>
        public void SetModeTriangle(byte byTriangleModeUa1, byte byTriangleModeUb1, byte byTriangleModeUc1, double dK_3U0 = 1.0, double dK_Uni = 1.0, double dK_Ufk = 1.0, double dK_Uif = 1.0, double dK_Uik = 1.0)
        {
            SetModeTriangle(byTriangleModeUa1, byTriangleModeUb1, byTriangleModeUc1, dK_3U0, dK_Uni, dK_Ufk, dK_Uif, dK_Uik, null);
        }

        public void SetModeTriangle(byte byTriangleModeUa1, byte byTriangleModeUb1, byte byTriangleModeUc1, double dK_3U0, double dK_Uni, double dK_Ufk, double dK_Uif, double dK_Uik, Action postCommandAction)
        {
            Push(z => z.SetModeTriangle(byTriangleModeUa1, byTriangleModeUb1, byTriangleModeUc1, dK_3U0, dK_Uni, dK_Ufk, dK_Uif, dK_Uik) != 0, postCommandAction);
        }

        /// <summary>
        /// Окно настройки SV/GOOSE IEC 61850 программы-драйвера
        /// </summary>
        public void SV_GOOSE_61850_Window_Show()
        {
            // Called synchronously under _zlock; the true is returned only to fit Call's
            // signature.
            Call(z => { z.SV_GOOSE_61850_Window_Show(); return true; });
        }

        #endregion

        #region ZRetEx events

        private void ZRetEx_EventStartStopPocess(byte bProcessStop, double dTime, uint dwStateInContacts)
        {
            // bProcessStop == 0 means start. For example, bProcessStop = 1 sets _isStarted to
            // false, raises StopEvent with the same args and then RetomEvent with Stoped and
            // dTime. The specific event always comes before the general one.
            _isStarted = bProcessStop == 0;
            var args = new RetomStartStopEventArgs(dTime, _isStarted, dwStateInContacts);
            if (_isStarted)
            {
                this.LoggingStartProcessEvent(dTime, dwStateInContacts);
                Raise(StartEvent, args);
                Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Started, dTime));
            }
            else
            {
                this.LoggingStopProcessEvent(dTime, dwStateInContacts);
                Raise(StopEvent, args);
                Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Stoped, dTime));
            }
        }

        private void ZRetEx_EventProgress(byte bProcessFinish, double dPercentOfProgress, double dTimeCurrent, double dTimePrognosisOfProcess)
        {
            // Any nonzero bProcessFinish becomes true.
            Raise(ProgressChanged, new ProgressChangedEventArgs(bProcessFinish != 0, dPercentOfProgress, dTimeCurrent, dTimePrognosisOfProcess));
        }

        private void ZRetEx_EventCurrentBank(int liBank)
        {
            this.LoggingChangeCurrentBankEvent(liBank);
            Raise(CurrentBankChangeEvent, new ChangeCurrentBankEventArgs(liBank));
        }

        private void ZRetEx_EventChangeContacts(short nGroup, ulong dwBinaryInput)
        {
            this.LoggingChangeDiscreteInputEvent(nGroup, dwBinaryInput);
            Raise(ChangeDigitalInput, new DigitalInputEventArg(nGroup, dwBinaryInput));
        }

        private void ZRetEx_EventChangeOutContacts(short nGroup, ulong dwBinaryOutput)
        {
            this.LoggingChangeDiscreteOutputEvent(nGroup, dwBinaryOutput);
            Raise(ChangeDigitalOutput, new DigitalOutputEventArg(nGroup, dwBinaryOutput));
        }

        private void ZRetEx_EventADCReady(string str)
        {
            this.LoggingADCEvent(str);
            // The same string is passed as both constructor arguments.
            Raise(ADCEvent, new RetomADCEventArgs(str, str));
        }

        private void ZRetEx_EventAvaryXML(string str)
        {
            // Set before any handler runs, so handlers already see IsFault as true.
            _isFault = true;
            this.LoggingAvaryEvent(str);
            Raise(RetomFaults, new RetomFaultArgs(str));
            Raise(RetomEvent, new RetomEventArgs(RetomStatusEnum.Fault, str));
        }

        private void ZRetEx_EventResult(string str)
        {
            this.LoggingResultEvent(str);
            Raise(EventResult, new RetomEventResultArgs(str));
        }

        private void ZRetEx_EventStateRetom(string str)
        {
            Raise(StateRetom, new RetomStateArgs(str));
        }

        private void ZRetEx_EventStateRetomXML(string str)
        {
            // The XML is parsed into an EmergencyStateRetom before any handler is called.
            Raise(EventStateRetom, new EventStateRetomArgs(EmergencyStateRetom.Deserialize(str)));
        }

        private void ZRetEx_EventSynhro_Master_Slave_Ready(string str)
        {
            Raise(MasterSlaveSyncEvent, new RetomStateArgs(str));
        }

        private void ZRetEx_EventCloseSpecialProgram(string str)
        {
            // The closing of a special program is reported through EventResult, like a result,
            // with the string passed on unchanged.
            Raise(EventResult, new RetomEventResultArgs(str));
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // A second call does nothing, because _isWorking is cleared only here.
            if (!_isWorking)
                return;
            _isWorking = false;
            // Wakes the worker from its wait so it sees _isWorking as false.
            _commandSignal.Set();
            // Join is skipped when Dispose runs on the worker itself, for instance from a post
            // action, since a thread cannot wait for its own end. Otherwise it waits at most 2
            // seconds and then goes on.
            if (_worker != null && _worker != Thread.CurrentThread)
                _worker.Join(2000);
            // Commands still queued are dropped, and their post actions never run.
            _commands.Clear();
            // If the Join timed out, this still waits for a command that is running before
            // teardown.
            lock (_zlock)
            {
                if (_zretex != null)
                {
                    // Disconnecting is attempted only while the cached flag says connected. Its
                    // result is ignored, and no Disconnected event is raised here.
                    if (_isConnected)
                        _zretex.DisconnectRetom();
                    _zretex.DestroyRetomDriver();
                    _zretex = null;
                }
            }
            _isConnected = false;
            _isPowerOn = false;
            _isStarted = false;
        }

        #endregion
    }
}
