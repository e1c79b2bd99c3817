/*
 * Connects a RetomDriver to a named pipe so one process can drive the device while another
 * controls it as if it were local. The field _retomDriver decides the path for every public
 * command method: when set, the method calls the driver directly; when null, it packs its
 * arguments into XML and hands them to the inherited SendCommandFunction. On the receiving side
 * ParseQuery reads Commands, runs the matching *Resive handler on the thread pool, and that
 * handler calls the same public method to reach the local driver and builds a Results reply.
 * Driver events flow the other way, forwarded as Events to overridable *Resive hooks.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using System.IO.Pipes;
using RetBase.Log;
using RetBase;
using QuaneDor.Driver;
using RetBase.Threading.PipePool;
using LogLevelEnum = RetBase.Log.Logging.LogLevelEnum;

namespace QuaneDor.Server
{
    /// <summary>
    /// Inherits _pipeStream, _isClient, _isConnected, _isListening, SendQuery and the read loop
    /// from Pool&lt;DriverCommandEventArgs&gt;; replies parsed here are raised to subscribers as
    /// DriverCommandEventArgs through InvokeQueryEvent.
    /// </summary>
    public class DriverPool : Pool<DriverCommandEventArgs>
    {
        /// <summary>
        /// When non-null, every command method below calls this driver and nothing for that command
        /// goes over the pipe; when null the same methods forward the command to the peer. The
        /// server constructor stores it in the field directly, so the Data assignment in the
        /// RetomDriver setter does not run for it.
        /// </summary>
        private RetomDriver _retomDriver = null;
        /// <summary>
        /// Passed to NamedPipeServerStream as maxNumberOfServerInstances, the limit on pipe
        /// instances sharing the name; InitServer creates one instance, and ReadThread serves its
        /// clients one after another.
        /// </summary>
        private static int numThreads = 5;
        
        /// <summary>
        /// Read-only view of numThreads; nothing in this class assigns it, so it stays 5.
        /// </summary>
        public static int NumThreads { get { return numThreads; }  }
        
        /// <summary>
        /// Client-only constructor: it connects to the pipe named by giud and leaves _isClient and
        /// _retomDriver as they are.
        /// </summary>
        public DriverPool(string giud)
        {
            InitClient(giud);

        }

        /// <summary>
        /// Picks the role from isClient. The driver is stored before InitServer runs because
        /// InitServer subscribes to driver events only when _retomDriver is already non-null; a
        /// server built with a null driver still listens, but its command handlers reach
        /// SendCommandFunction instead of a device.
        /// </summary>
        public DriverPool(bool isClient, string giud,  RetomDriver driver = null)
        {
            _isClient = isClient;
            _retomDriver = driver;
            if(!isClient)
                InitServer(giud);
            else InitClient(giud);
        }

        /// <summary>
        /// Opens the client end and performs the first request. Every failure (empty name, connect
        /// timeout or exception, unconnected stream, StartQuery returning false) returns silently
        /// and leaves the pool unconnected, so callers learn of it from the connection state, not
        /// from an exception.
        /// </summary>
        protected void InitClient(string giud)
        {
            // A null or empty name leaves _pipeStream unassigned.
            if (String.IsNullOrEmpty(giud)) return;
            // The server name "." addresses the local machine; Impersonation allows the server
            // side to act with this client's identity, and Asynchronous enables overlapped I/O on
            // the stream.
            _pipeStream = new NamedPipeClientStream(".", giud, PipeDirection.InOut,
                            PipeOptions.Asynchronous, TokenImpersonationLevel.Impersonation);
            // Connect waits up to 1000 ms for a server instance; a timeout or any other exception
            // ends initialisation without reporting it.
            try
            {
                ((NamedPipeClientStream)_pipeStream).Connect(1000);
            }
            catch (Exception) { return; }
            // A stream that reports itself unconnected ends initialisation the same silent way.
            if(!_pipeStream.IsConnected) return;
            // For a client, StartQuery delegates to the base implementation with a 100000 ms
            // timeout; false stops before the init request is sent.
            if(!StartQuery(100000))return;
            // With no driver attached this sends GetLowLevelInit over the pipe, then passes the
            // returned XML to the LowLevelInit hook, which is empty unless a subclass overrides
            // it.
            LowLevelInit(GetLowLevelInit(null));
        }

        /// <summary>
        /// Creates the listening end, starts the accept thread, and then routes the driver's events
        /// to forwarding handlers.
        /// </summary>
        protected void InitServer(String giud)
        {
            // Created unsignalled before the read thread starts, because ReadThread passes it to
            // WaitForConnectionEx and Dispose sets it.
            _cancelEvent = new ManualResetEventSlim(false);

            // Byte-mode pipe with asynchronous I/O; the name is the same giud string a client
            // passes to NamedPipeClientStream.
            _pipeStream = new NamedPipeServerStream(
                                pipeName: giud,
                                direction: PipeDirection.InOut,
                                maxNumberOfServerInstances: numThreads,
                                transmissionMode: PipeTransmissionMode.Byte,
                                options: PipeOptions.Asynchronous);
            // Must be true before StartQuery, since the server ReadThread loops only while
            // _isListening holds and would exit at once otherwise.
            _isListening = true;
            // On the server this spawns the dedicated read thread and returns without waiting for
            // a client.
            StartQuery();

            // Each driver event is routed to a virtual RetomServerEvents* handler, which drops it
            // while no client is connected and otherwise turns it into an Events message; a
            // subclass can override any handler to change that.
            if(_retomDriver != null)
            {
                _retomDriver.RetomEvent += new EventHandler<RetomEventArgs>(RetomServerEventsDriver);
                _retomDriver.StartEvent += new EventHandler<RetomStartStopEventArgs>(RetomServerEventsStartEvent);
                _retomDriver.StopEvent += new EventHandler<RetomStartStopEventArgs>(RetomServerEventsStopEvent);
                _retomDriver.ChangeDigitalInput += new EventHandler<DigitalInputEventArg>(RetomServerEventsChangeDigitalInput);
                _retomDriver.ChangeDigitalOutput += new EventHandler<DigitalOutputEventArg>(RetomServerEventsChangeDigitalOutput);
                _retomDriver.StateRetom += new EventHandler<RetomStateArgs>(RetomServerEventsStateRetom);
                _retomDriver.ADCEvent += new EventHandler<RetomADCEventArgs>(RetomServerEventsADCEvent);
                _retomDriver.RetomFaults += new EventHandler<RetomFaultArgs>(RetomServerEventsRetomFaults);
                _retomDriver.CurrentBankChangeEvent += new EventHandler<ChangeCurrentBankEventArgs>(RetomServerEventsCurrentBankChangeEvent);
                _retomDriver.EventResult += new EventHandler<RetomEventResultArgs>(RetomServerEventsEventResult);
                _retomDriver.MasterSlaveSyncEvent += new EventHandler<RetomStateArgs>(RetomServerEventsMasterSlaveSyncEvent);
                _retomDriver.ProgressChanged += new EventHandler<QuaneDor.Driver.ProgressChangedEventArgs>(RetomServerEvents_ProgressChanged);
                _retomDriver.EventStateRetom += new EventHandler<EventStateRetomArgs>(RetomServerEventStateRetom);
            }
        }

        /// <summary>
        /// Exposes the attached driver; the protected setter is the only place that also copies
        /// Info status into the driver's Data.
        /// </summary>
        public RetomDriver RetomDriver
        {
            get { return _retomDriver; }
            protected set
            {
                _retomDriver = value;
                // All three links must be non-null; otherwise the driver is stored and its Data is
                // left unchanged.
                if (_retomDriver != null && Info.Info.RetomInfo != null && Info.Info.RetomInfo.InfoStatus != null)
                    _retomDriver.Data = Info.Info.RetomInfo.InfoStatus ^ 999;
            }
        }

        /// <summary>
        /// Translates the generic RetomEvent signal into one of the typed senders. Connected,
        /// Disconnected, PowerOn and PowerOff carry no payload; Started and Stoped pass e.Value
        /// through; the three watchdog signals use the WatchDogEvent text; every other signal goes
        /// to DefaultRetomDriverEvent with the value as text.
        /// </summary>
        protected virtual void RetomServerEventsDriver(object sender, RetomEventArgs e)
        {
            // Events raised while no client is attached are discarded, not queued, so a client
            // that connects later only sees events from then on. The same guard opens every
            // handler below.
            if (!IsConnected) return;
            switch (e.Signal)
            {
                case RetomStatusEnum.Connected:
                    ConnectedRetomDriverEvent();
                    break;
                case RetomStatusEnum.Disconnected:
                    DisconnectedRetomDriverEvent();
                    break;
                case RetomStatusEnum.PowerOn:
                    PowerOnRetomDriverEvent();
                    break;
                case RetomStatusEnum.PowerOff:
                    PowerOffRetomDriverEvent();
                    break;
                case RetomStatusEnum.Started:
                    StartedRetomDriverEvent(e.Value);
                    break;
                case RetomStatusEnum.Stoped:
                    StopedRetomDriverEvent(e.Value);
                    break;
                case RetomStatusEnum.WatchDog_Start:
                case RetomStatusEnum.WatchDog_Stop:
                case RetomStatusEnum.WatchDog_TimeOut:
                    // The cast requires e.Value to be a WatchDogEvent for these three signals; its
                    // ToString text becomes the CDATA payload.
                    DefaultRetomDriverEvent(e.Signal, ((WatchDogEvent)e.Value).ToString());
                break;
                default:
                    // An XElement value is sent as its XML text, any other value through ToString,
                    // and null as an empty string, because the value later goes into XCData, which
                    // rejects null.
                    if(e.Value is XElement)
                        DefaultRetomDriverEvent(e.Signal, ((XElement)e.Value).ToString());
                    else DefaultRetomDriverEvent(e.Signal, e.Value != null ? e.Value.ToString() : String.Empty);
                    break;
            }
        }

        /// <summary>
        /// Start and stop arguments are converted with their own ToXElement, so these event
        /// payloads are structured XML rather than CDATA text.
        /// </summary>
        protected virtual void RetomServerEventsStartEvent(object sender, RetomStartStopEventArgs e)
        {
            if (!IsConnected) return;
            StartRetomDriverEvent(e.ToXElement());
        }

        protected virtual void RetomServerEventsStopEvent(object sender, RetomStartStopEventArgs e)
        {
            if (!IsConnected) return;
            StopRetomDriverEvent(e.ToXElement());
        }

        /// <summary>
        /// Digital input changes are sent as the XElement the argument object produces.
        /// </summary>
        protected virtual void RetomServerEventsChangeDigitalInput(object sender, DigitalInputEventArg e)
        {
            if (!IsConnected) return;
            ChangeDigitalInputRetomDriverEvent(e.ToXElement());
        }

        /// <summary>
        /// Digital output changes follow the same pattern as inputs, with their own event ID.
        /// </summary>
        protected virtual void RetomServerEventsChangeDigitalOutput(object sender, DigitalOutputEventArg e)
        {
            if (!IsConnected) return;
            ChangeDigitalOutputRetomDriverEvent(e.ToXElement());
        }

        /// <summary>
        /// The state value is a string; StateRetomDriverEvent wraps it in CDATA and turns null into
        /// empty text.
        /// </summary>
        protected virtual void RetomServerEventsStateRetom(object sender, RetomStateArgs e)
        {
            if (!IsConnected) return;
            StateRetomDriverEvent(e.Value);
        }

        /// <summary>
        /// ADC data arrives as the XQuery string and is sent inside CDATA, so its markup is carried
        /// as text and not parsed as part of the message.
        /// </summary>
        protected virtual void RetomServerEventsADCEvent(object sender, RetomADCEventArgs e)
        {
            if (!IsConnected) return;
            ADCRetomDriverEvent(e.XQuery);
        }

        /// <summary>
        /// The fault message goes straight into XCData in FaultRetomDriverEvent, so it has to be
        /// non-null there.
        /// </summary>
        protected virtual void RetomServerEventsRetomFaults(object sender, RetomFaultArgs e)
        {
            if (!IsConnected) return;
            FaultRetomDriverEvent(e.Message);
        }

        /// <summary>
        /// The bank index is sent as its decimal text.
        /// </summary>
        protected virtual void RetomServerEventsCurrentBankChangeEvent(object sender, ChangeCurrentBankEventArgs e)
        {
            if (!IsConnected) return;
            ChangeCurrentBankRetomDriverEvent(e.Index);
        }

        /// <summary>
        /// The result string has ToString called on it in ResultRetomDriverEvent, so it has to be
        /// non-null.
        /// </summary>
        protected virtual void RetomServerEventsEventResult(object sender, RetomEventResultArgs e)
        {
            if (!IsConnected) return;
            ResultRetomDriverEvent(e.Result);
        }

        /// <summary>
        /// The master/slave sync value is a string sent in CDATA; it too has ToString called on it
        /// and has to be non-null.
        /// </summary>
        protected virtual void RetomServerEventsMasterSlaveSyncEvent(object sender, RetomStateArgs e)
        {
            if (!IsConnected) return;
            MasterSlaveSyncRetomDriverEvent(e.Value);
        }

        /// <summary>
        /// The whole argument object goes to EventStateRetomDriverEvent, which serialises only its
        /// State and skips the send when either is null.
        /// </summary>
        protected virtual void RetomServerEventStateRetom(object sender, EventStateRetomArgs e)
        {
            if (!IsConnected) return;
            EventStateRetomDriverEvent(e);
        }

        /// <summary>
        /// Progress arguments are converted with ToXElement and sent unchanged.
        /// </summary>
        protected virtual void RetomServerEvents_ProgressChanged(object sender, QuaneDor.Driver.ProgressChangedEventArgs e)
        {
            if (!IsConnected) return;
            ProgressChangedEvent(e.ToXElement());
        }

        //--------------------------------------------------------------

        public override bool StartQuery(int millisecondsTimeout = -1)
        {
            // A client uses the base read loop with the given timeout. A server ignores
            // millisecondsTimeout, starts a new thread running ReadThread with this pool as its
            // argument, and reports true before any client has connected.
            if (_isClient)
                return base.StartQuery(millisecondsTimeout);
            _readThread = new Thread(this.ReadThread);
            _readThread.Start(this);
            return true;
        }

        /// <summary>
        /// Server accept loop. Each pass drops any previous client, waits for the next one, greets
        /// it, and then runs the inherited read loop for that connection. It repeats until Dispose
        /// clears _isListening.
        /// </summary>
        protected override void ReadThread(object inData)
        {
            // A client has no accept loop: it runs the base read loop for its one connection and
            // the thread ends when that returns.
            if(_isClient)
            {
                base.ReadThread(inData);
                return;
            }

            while(_isListening)
            {
                // The single server stream must be disconnected before it can accept another
                // client; on the first pass nothing is connected and the call is skipped.
                if(((NamedPipeServerStream)_pipeStream).IsConnected)
                    ((NamedPipeServerStream)_pipeStream).Disconnect();
                // Reset for every new connection before the greeting is sent.
                _isSendHelloMesage = false;
                // WaitForConnectionEx also gets _cancelEvent, the event Dispose sets; on false the
                // greeting and read loop are skipped and the loop condition is checked again.
                if(WaitForConnectionEx((NamedPipeServerStream)_pipeStream, _cancelEvent))
                {
                    SendHelloMesage();
                    // The inherited read loop for this connection; control returns here when it
                    // ends, and the loop then prepares for the next client.
                    base.ReadThread(inData);
                }
                // Clears _isConnected after each connection, and a driver still reporting
                // IsStarted is told to stop its process so a run does not outlast the client's
                // connection.
                _isConnected = false;
                if(_retomDriver != null && _retomDriver.IsStarted)
                    _retomDriver.StopProcess();
            }
        }

        /// <summary>
        /// Dispatches one received message by its root element name: Results are replies to
        /// commands this side sent, Commands are requests to execute, Events are notifications from
        /// the peer. Other root names are ignored. Command and event handlers never run on the
        /// reading thread; they are queued to the ThreadPool and each sends its own Results
        /// message.
        /// </summary>
        protected override void ParseQuery(XElement query, XElement xresult)
        {
            switch (query.Name.ToString())
            {
                case "Results":
                    // Each Result names either a Command or an Event. For example <Result
                    // Command="Connect" Result="1" IsPostAction="true"/> raises
                    // DriverCommandEventArgs with DriverCommandsEnum.Connect, result text "1" and
                    // IsPostAction true. Enum names travel as text because XAttribute stores an
                    // enum value through ToString.
                    foreach (XElement xchild in query.Elements("Result"))
                    {
                        bool IsPostAction = false;
                        XAttribute xatr = xchild.Attribute("Command");
                        XAttribute xres = xchild.Attribute("Result");
                        XAttribute xPA = xchild.Attribute("IsPostAction");
                        // A missing or unparsable IsPostAction leaves the flag false, since
                        // TryParse writes false on failure.
                        if (xPA != null) bool.TryParse(xPA.Value, out IsPostAction);
                        if (xatr != null)
                        {
                            DriverCommandsEnum cID;
                            // Enum.TryParse also accepts decimal text, so Command="2" maps to the
                            // value 2 whether or not a member has it; an unknown name drops the
                            // entry silently.
                            if (Enum.TryParse<DriverCommandsEnum>(xatr.Value, out cID))
                                InvokeQueryEvent(new DriverCommandEventArgs(cID, xres != null ? xres.Value : null, xchild, IsPostAction));
                        }
                        else
                        {
                            // Consulted only when there is no Command attribute; an entry with
                            // neither, or with an empty or unknown Event, raises nothing.
                            xatr = xchild.Attribute("Event");
                            EventsEnum eventID;
                            if (xatr != null && !String.IsNullOrEmpty(xatr.Value) && Enum.TryParse<EventsEnum>(xatr.Value, out eventID))
                                InvokeQueryEvent(new DriverCommandEventArgs(eventID, xres != null ? xres.Value : null, xchild, IsPostAction));
                        }
                        
                    }
                    break;
                case "Commands":
                    // Each Command element is handled on its own; one with no ID, or an ID that
                    // does not parse, is skipped without any reply.
                    foreach (XElement xchild in query.Elements("Command"))
                    {
                        XAttribute idAtr = xchild.Attribute("ID");
                        DriverCommandsEnum commandID;
                        if (idAtr == null || !Enum.TryParse<DriverCommandsEnum>(idAtr.Value, out commandID))
                            continue;
                        // Every case queues a work item that creates a fresh Results root, lets
                        // the matching *Resive method fill it, and sends it with SendQuery.
                        // Because each command runs on its own pool thread, replies to several
                        // commands in one message can arrive in any order, and a parsed ID with no
                        // case here gets no reply.
                        switch (commandID)
                        {
                            case DriverCommandsEnum.GetLowLevelInit:
                                // The lambda captures xchild; C# gives each foreach iteration its
                                // own variable, so every work item sees the element it was queued
                                // for.
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    GetLowLevelInitCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.Connect:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ConnectCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.Disconnect:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    DisconnectCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.PowerOn:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    PowerOnCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.PowerOff:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    PowerOffCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SendManualBanks:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SendManualBanksCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.StopProcess:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    StopProcessCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetADCSettings:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetADCSettingsResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetAuxDCSettings:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetAuxDCSettingsResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetPowerSynchronization:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetPowerSynchronizationResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetInContactSynchronization:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetInContactSynchronizationResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SendTestObject:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SendTestObjectCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SendSequencerBanks:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SendSequencerBanksCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            // The wire ID OutRetomSequenceBanksOnlyProgram is served by
                            // SendSequencerBanks_ProgrammCommandResive, and the Start ID below by
                            // SendSequencerBanks_StartCommandResive.
                            case DriverCommandsEnum.OutRetomSequenceBanksOnlyProgram:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SendSequencerBanks_ProgrammCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.OutRetomSequenceBanksStartProgram:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SendSequencerBanks_StartCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.OutRetomStringCommand:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    OutRetomStringCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.GetRetomNumber:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    GetRetomNumberCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.ListOfOldSpecialDlls:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ListOfOldSpecialDllsCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.RunSpecialOldDll:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    RunSpecialOldDllCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetAllowCurrentsOverload:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetAllowCurrentsOverloadCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetSyncMasterSlave:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetSyncMasterSlaveCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetWorkWithoutFaults:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetWorkWithoutFaultsCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            // GetRetomFirmwareVersion and UpdateRetomFirmware can block on an
                            // AutoResetEvent when no driver is attached; running them on a pool
                            // thread keeps that wait off the thread that reads the pipe, which has
                            // to stay free to read the reply that ends the wait.
                            case DriverCommandsEnum.GetRetomFirmwareVersion:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    GetRetomFirmwareVersionCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.UpdateRetomFirmware:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    UpdateRetomFirmwareCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetContactBounceTime:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetContactBounceTimeCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case DriverCommandsEnum.SetModeTriangle:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    SetModeTriangleCommandResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                        }
                    }
                    break;
                // Events from the peer are dispatched the same way, to the virtual *EventResive
                // hooks; their default bodies only log and reply, so a subclass overrides the ones
                // it handles.
                case "Events":
                    foreach (XElement xchild in query.Elements("Event"))
                    {
                        // An Event with no ID, or an ID that does not parse as EventsEnum, is
                        // skipped without a reply.
                        XAttribute idAtr = xchild.Attribute("ID");
                        EventsEnum eventID;
                        if (idAtr == null || !Enum.TryParse<EventsEnum>(idAtr.Value, out eventID))
                            continue;
                        switch (eventID)
                        {
                            // Each case mirrors the Commands pattern: a pool work item, a fresh
                            // Results root, and one reply sent after the hook returns.
                            case EventsEnum.IsConnected:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ConnectedRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.IsDisconnected:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    DisconnectedRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.IsPowerOn:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    PowerOnRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.IsPowerOff:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    PowerOffRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.IsStarted:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    StartedRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.IsStoped:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    StopedRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.ChangeDigitalInput:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ChangeDigitalInputRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.ChangeDigitalOutput:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ChangeDigitalOutputRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventStart:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    StartRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventStop:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    StopRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventADC:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ADCRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventFault:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    FaultRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventDefault:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    DefaultRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventState:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    StateRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventChangeCurrentBank:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ChangeCurrentBankRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventResult:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ResultRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventSyncMasterSlaveReady:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    MasterSlaveSyncRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.ProgressChanged:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    ProgressChangedEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                            case EventsEnum.EventStateRetom:
                                ThreadPool.QueueUserWorkItem((object state) =>
                                {
                                    XElement res = new XElement("Results");
                                    EventStateRetomDriverEventResive(xchild, res);
                                    this.SendQuery(res);
                                });
                                break;
                        }
                    }
                    break;
            }
        }
        //--------------------------------------------------------------
        //Command
        //--------------------------------------------------------------

        protected virtual void LowLevelInit(XElement elem)
        {
        }

        /// <summary>
        /// With a driver attached the init XML comes from it directly; otherwise the
        /// GetLowLevelInit command is sent with no payload and no post action, and the reply is
        /// returned typed as XElement.
        /// </summary>
        public virtual XElement GetLowLevelInit(Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.LowLevelInit();
            return SendCommandFunction<XElement>(DriverCommandsEnum.GetLowLevelInit,
                                                    null,
                                                    null);
        }

        /// <summary>
        /// Receiving side: adds a Result that echoes the command name, marks it handled with Result
        /// "1", and embeds the init XML as a child element.
        /// </summary>
        protected void GetLowLevelInitCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.GetLowLevelInit), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }
            
            // Resolves through the public method, so the attached driver answers; a pool without a
            // driver would send the request on once more.
            var el = GetLowLevelInit(null);
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.GetLowLevelInit), //response command
                    new XAttribute("Result", "1"),
                    el));
        }

        /// <summary>
        /// Sends the address as three attributes on a Query element; the receiver parses TypeRetom
        /// and TypeConnect back as bytes, so they travel as decimal text. IPAddress has to be
        /// non-null, since XAttribute rejects a null value.
        /// </summary>
        public virtual bool Connect(RetomDriver.sRetomAddress address, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.Connect(address, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.Connect,
                                                new XElement("Query",
                                                    new XAttribute("TypeRetom", address.TypeRetom.ToString()),
                                                    new XAttribute("TypeConnect", address.TypeConnect.ToString()),
                                                    new XAttribute("IPAddress", address.IPAddress)),
                                                postCommandAction);
        }

        /// <summary>
        /// Rebuilds the address from the payload and connects. Two replies result: the immediate
        /// one carrying the return value as text, and a later IsPostAction message sent when the
        /// driver invokes the post action.
        /// </summary>
        protected void ConnectCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.Connect), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            // The payload is expected as the first child node of the Command element, i.e. the
            // Query element built by Connect.
            query = query.FirstNode as XElement;
            // Fields whose attribute is missing or does not parse keep the struct's default value.
            RetomDriver.sRetomAddress retAdr=new RetomDriver.sRetomAddress();
            XAttribute xAtr = query.Attribute("TypeRetom");
            byte b;
            if (xAtr != null && byte.TryParse(xAtr.Value, out b))
                retAdr.TypeRetom = b;
            xAtr = query.Attribute("TypeConnect");
            if (xAtr != null && byte.TryParse(xAtr.Value, out b))
                retAdr.TypeConnect = b;
            xAtr = query.Attribute("IPAddress");
            if (xAtr != null)
                retAdr.IPAddress = xAtr.Value;

            // The lambda sends its own Results message instead of writing to xroot, because it can
            // run after this handler has returned and xroot has already been sent.
            bool res = Connect(retAdr, () =>
            {
                SendQuery(new XElement("Results",
                                new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.Connect), //response command
                    new XAttribute("Result", "1"),
                    new XAttribute("IsPostAction", true))));
            });
           
            // Result "1" means only that the command was handled; the driver's bool travels as
            // text, so a failed connect arrives as Result="1" with text False.
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.Connect), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Forwards Disconnect and then closes this side's pipe stream once SendCommandFunction
        /// returns, so no further commands go through this pool. With a local driver only the
        /// driver disconnects and the pipe stays open.
        /// </summary>
        public virtual bool Disconnect(Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.Disconnect(postCommandAction);
            bool res = SendCommandFunction<bool>(DriverCommandsEnum.Disconnect,
                                                null,
                                                postCommandAction);
            this._pipeStream.Close();
            return res;
        }

        /// <summary>
        /// Same two-reply pattern as ConnectCommandResive; the post-action reply carries no Result
        /// attribute, so on the other side it is raised with a null result text.
        /// </summary>
        protected void DisconnectCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.Disconnect), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool res = Disconnect(()=> {
                 this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.Disconnect), //response command
                           new XAttribute("IsPostAction", true))));
                                 });
            
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.Disconnect), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }
        
        /// <summary>
        /// PowerOn, like PowerOff, Disconnect and StopProcess, sends a bare command with no
        /// payload; the bool comes from the driver or from the peer's reply.
        /// </summary>
        public virtual bool PowerOn(Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.PowerOn(postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.PowerOn,
                                               null,
                                               postCommandAction);
        }

        /// <summary>
        /// The payload is ignored; the immediate reply carries the bool as text and the post action
        /// sends an IsPostAction message.
        /// </summary>
        protected void PowerOnCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.PowerOn), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool res = PowerOn(() => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.PowerOn), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.PowerOn), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Mirror of PowerOn under the PowerOff command ID.
        /// </summary>
        public virtual bool PowerOff(Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.PowerOff(postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.PowerOff,
                                               null,
                                               postCommandAction);
        }

        /// <summary>
        /// Same two-reply pattern as PowerOnCommandResive under the PowerOff ID.
        /// </summary>
        protected void PowerOffCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.PowerOff), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool res = PowerOff(() => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.PowerOff), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.PowerOff), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// The bank description is wrapped in CDATA so characters such as &lt; and &amp; reach the
        /// peer as literal text; sQuery has to be non-null because XCData rejects null.
        /// </summary>
        public virtual bool SendManualBanks(string sQuery, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SendManualBanks(sQuery, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SendManualBanks,
                                                new XCData(sQuery),
                                                postCommandAction);
        }

        /// <summary>
        /// query.Value concatenates all text under the Command element, which here is only the
        /// CDATA content, so the original string is restored unchanged.
        /// </summary>
        protected void SendManualBanksCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.SendManualBanks), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool res = SendManualBanks(query.Value, () => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.SendManualBanks), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SendManualBanks), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Uses the XML-returning variant so the post action can read the reply's text: the server
        /// puts the driver's string in CDATA and xml.Value hands it back. On this path
        /// postCommandAction is invoked without a null check, so it has to be supplied.
        /// </summary>
        public virtual bool SendTestObject(string sQuery, Action<string> postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SendTestObject(sQuery, postCommandAction);
            return SendCommandFunctionXML<bool>(DriverCommandsEnum.SendTestObject,
                                                new XCData(sQuery),
                (XElement xml) =>
                {
                    postCommandAction(xml.Value);
                });
        }

        /// <summary>
        /// The post-action reply carries the driver's string as CDATA, with null replaced by an
        /// empty string; e.g. a null from the driver reaches the client's callback as "".
        /// </summary>
        protected void SendTestObjectCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.SendTestObject), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool res = SendTestObject(query.Value, (string s) => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.SendTestObject), //response command
                           new XAttribute("IsPostAction", true),
                           s != null? new XCData(s) : new XCData(""))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SendTestObject), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Payload is &lt;query NewData="True"&gt; with the banks in CDATA; bool.ToString writes
        /// True or False, which bool.TryParse on the receiver reads case-insensitively.
        /// </summary>
        public virtual bool SendSequencerBanks(bool bNewData, string banks, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SendSequencerBanks(bNewData, banks, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SendSequencerBanks,
                                               new XElement("query", new XAttribute("NewData", bNewData.ToString()), new XCData(banks)),
                                               postCommandAction);
        }

        /// <summary>
        /// A null root or query returns with no Result at all, while a Command with no element
        /// child gets Result 0. A missing or unparsable NewData counts as false, and query.Value
        /// yields the banks text from the CDATA.
        /// </summary>
        protected void SendSequencerBanksCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null || query == null) return;
            query = query.FirstNode as XElement;
            if (query == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.SendSequencerBanks), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool NewData = false;
            XAttribute xAtr = query.Attribute("NewData");
            if (xAtr != null) bool.TryParse(xAtr.Value, out NewData);
            bool res = SendSequencerBanks(NewData, query.Value, () => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.SendSequencerBanks), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SendSequencerBanks), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Same payload as SendSequencerBanks, sent under the OutRetomSequenceBanksOnlyProgram ID,
        /// which the receiver routes to SendSequencerBanks_Programm.
        /// </summary>
        public virtual bool SendSequencerBanks_Programm(bool bNewData, string banks, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SendSequencerBanks_Programm(bNewData, banks, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.OutRetomSequenceBanksOnlyProgram,
                                               new XElement("query", new XAttribute("NewData", bNewData.ToString()), new XCData(banks)),
                                               postCommandAction);
        }

        /// <summary>
        /// Same parsing and null rules as SendSequencerBanksCommandResive, answering under the
        /// OutRetomSequenceBanksOnlyProgram ID.
        /// </summary>
        protected void SendSequencerBanks_ProgrammCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null || query == null) return;
            query = query.FirstNode as XElement;
            if (query == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.OutRetomSequenceBanksOnlyProgram), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool NewData = false;
            XAttribute xAtr = query.Attribute("NewData");
            if (xAtr != null) bool.TryParse(xAtr.Value, out NewData);
            bool res = SendSequencerBanks_Programm(NewData, query.Value, () => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.OutRetomSequenceBanksOnlyProgram), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.OutRetomSequenceBanksOnlyProgram), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Sends an empty &lt;query/&gt; element as payload; the receiving handler does not read
        /// its content.
        /// </summary>
        public virtual bool SendSequencerBanks_Start(Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SendSequencerBanks_Start(postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.OutRetomSequenceBanksStartProgram,
                                               new XElement("query", null),
                                               postCommandAction);
        }

        /// <summary>
        /// Only the null checks apply; no payload is read before SendSequencerBanks_Start is
        /// called, and its bool goes back as text.
        /// </summary>
        protected void SendSequencerBanks_StartCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null || query == null) return;
            bool res = SendSequencerBanks_Start(() => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.OutRetomSequenceBanksStartProgram), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.OutRetomSequenceBanksStartProgram), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// ReadThread also calls the driver's StopProcess when a client disconnects while the
        /// driver reports IsStarted.
        /// </summary>
        public virtual bool StopProcess(Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.StopProcess(postCommandAction); 
            return SendCommandFunction<bool>(DriverCommandsEnum.StopProcess,
                                                null,
                                                postCommandAction);
        }

        /// <summary>
        /// The payload is ignored; immediate reply with the bool as text, later IsPostAction
        /// message.
        /// </summary>
        protected void StopProcessCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.StopProcess), //response command
                        new XAttribute("Result", "0")));              //Error
                return;
            }

            bool res = StopProcess(() => {
                this.SendQuery(
                     new XElement("Results",
                       new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.StopProcess), //response command
                           new XAttribute("IsPostAction", true))));
            });

            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.StopProcess), //response command
                    new XAttribute("Result", "1"),
                    new XText(res.ToString())));
        }

        /// <summary>
        /// Serialises the settings with XSerialize inside a Query element; the receiver
        /// deserialises that child back into an OscilloscopeSettingsStructure.
        /// </summary>
        public virtual bool SetADCSettings(OscilloscopeSettingsStructure settings, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SetADCSettings(settings, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SetADCSettings,
                                                new XElement("Query", settings.XSerialize()),
                                                postCommandAction);
        }

        /// <summary>
        /// Looks for the Query element under the Command and takes its first child as the
        /// serialised settings. If that child is missing, the driver is not called and the reply is
        /// Result 1 with text 0; otherwise the settings are restored and passed to SetADCSettings.
        /// </summary>
        protected void SetADCSettingsResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                query = query.Element(XName.Get("Query"));
                XElement settXML = query.FirstNode as XElement;
                if (settXML == null)
                    xroot.Add(new XElement("Result",
                            new XAttribute("Command", DriverCommandsEnum.SetADCSettings), //response command
                            new XAttribute("Result", "1"),              //Error
                            new XText("0")));
                else
                {
                    // The cast requires the deserialised object to be an
                    // OscilloscopeSettingsStructure; the two null arguments are passed to
                    // XDeserialize as they stand.
                    OscilloscopeSettingsStructure settings = (OscilloscopeSettingsStructure)Info.Base.ChildNode.XDeserialize(settXML, null, null);

                    bool res = SetADCSettings(settings, () =>
                    {
                        SendQuery(new XElement("Results",
                                    new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.SetADCSettings), //response command
                        new XAttribute("IsPostAction", true))));
                    });

                    xroot.Add(new XElement("Result",
                            new XAttribute("Command", DriverCommandsEnum.SetADCSettings), //response command
                            new XAttribute("Result", "1"),
                            new XText(res.ToString())));
                }
                return;
            }
            xroot.Add(new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.SetADCSettings), //response command
                           new XAttribute("Result", "0")));
        }
        
        /// <summary>
        /// Both values travel as child elements whose text comes from ToString under the current
        /// culture, and the receiver parses dU with double.TryParse under its own culture, so the
        /// two processes need matching number formats; under a comma-decimal culture 1.5 is written
        /// as 1,5.
        /// </summary>
        public virtual bool SetAuxDCSettings(bool bEnable, double dU, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SetAuxDCSettings(bEnable, dU, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SetAuxDCSettings,
                                                new XElement("Query",
                                                    new XElement("bEnable", bEnable.ToString()),
                                                    new XElement("dU", dU.ToString())
                                                    ),
                                                postCommandAction);
        }

        /// <summary>
        /// Replies Result 0 unless bEnable parses as a bool and dU as a double; only then is the
        /// driver called and the usual two-reply pattern used.
        /// </summary>
        protected void SetAuxDCSettingsResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                query = query.FirstNode as XElement;
                bool bEnable;
                double dU;
                XElement xelem = query.Element("bEnable");
                if (xelem != null && bool.TryParse(xelem.Value, out bEnable))
                {
                    xelem = query.Element("dU");
                    if (xelem != null && double.TryParse(xelem.Value, out dU))
                    {
                        bool res = SetAuxDCSettings(bEnable, dU, () =>
                        {
                            SendQuery(new XElement("Results", new XElement("Result",
                                          new XAttribute("Command", DriverCommandsEnum.SetAuxDCSettings), //response command
                                          new XAttribute("IsPostAction", true))));
                        });
                        xroot.Add(new XElement("Result",
                                new XAttribute("Command", DriverCommandsEnum.SetAuxDCSettings), //response command
                                new XAttribute("Result", "1"),
                                new XText(res.ToString())));
                        return;
                    }
                }
            }
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SetAuxDCSettings), //response command
                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// The payload is the IsSynchronizationOn element itself, so the receiver finds it directly
        /// under the Command element.
        /// </summary>
        public virtual bool SetPowerSynchronization(bool IsSynchronizationOn, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SetPowerSynchronization(IsSynchronizationOn, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SetPowerSynchronization,
                                                new XElement("IsSynchronizationOn", IsSynchronizationOn.ToString()),
                                                postCommandAction);
        }

        /// <summary>
        /// A missing element, or text other than true or false in any letter case, produces Result
        /// 0 without calling the driver.
        /// </summary>
        protected void SetPowerSynchronizationResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                bool bIsSynchronizationOn;
                XElement xelem = query.Element("IsSynchronizationOn");
                if (xelem != null && bool.TryParse(xelem.Value, out bIsSynchronizationOn))
                {
                    bool res = SetPowerSynchronization(bIsSynchronizationOn, ()=> {
                        SendQuery(new XElement("Results", new XElement("Result",
                                              new XAttribute("Command", DriverCommandsEnum.SetPowerSynchronization), //response command
                                              new XAttribute("IsPostAction", true))));
                                });
                    xroot.Add(new XElement("Result",
                            new XAttribute("Command", DriverCommandsEnum.SetPowerSynchronization), //response command
                            new XAttribute("Result", "1"),
                            new XText(res.ToString())));
                    return;
                }
            }
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SetPowerSynchronization), //response command
                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// XmlConvert writes the flag as lowercase true or false and the index in invariant form;
        /// e.g. enabling input 3 sends &lt;InContactSynchronization
        /// IsEnabled="true"&gt;3&lt;/InContactSynchronization&gt;.
        /// </summary>
        public virtual bool SetInContactSynchronization(bool isSynchronizationOn, int inContactIndex, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SetInContactSynchronization(isSynchronizationOn, inContactIndex, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SetInContactSynchronization,
                                                new XElement("InContactSynchronization", 
                                                     new XAttribute("IsEnabled", XmlConvert.ToString(isSynchronizationOn)), 
                                                     new XText(XmlConvert.ToString(inContactIndex))
                                                    ),
                                                postCommandAction);
        }

        /// <summary>
        /// Requires a non-empty IsEnabled that bool.TryParse accepts, which it does for the
        /// lowercase text XmlConvert writes; otherwise Result 0.
        /// </summary>
        protected void SetInContactSynchronizationResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                XElement xEl = query.Element("InContactSynchronization");
                if(xEl != null)
                { 
                    XAttribute xAtr = xEl.Attribute("IsEnabled");
                    bool v;
                    if (xAtr != null && !string.IsNullOrEmpty(xAtr.Value) && bool.TryParse(xAtr.Value, out v))
                    {
                        int i;
                        // An index that does not parse is passed as -1 instead of rejecting the
                        // command; e.g. empty text gives i = -1 while the flag is still applied.
                        if (!int.TryParse(xEl.Value, out i)) i = -1;
                        bool res = SetInContactSynchronization(v, i, () =>
                        {
                            SendQuery(new XElement("Results", new XElement("Result",
                                          new XAttribute("Command", DriverCommandsEnum.SetInContactSynchronization), //response command
                                          new XAttribute("IsPostAction", true))));
                        });
                        xroot.Add(new XElement("Result",
                                new XAttribute("Command", DriverCommandsEnum.SetInContactSynchronization), //response command
                                new XAttribute("Result", "1"),
                                new XText(res.ToString())));
                        return;
                    }
                }
            }
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SetInContactSynchronization), //response command
                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// The raw command text is sent as an escaped XText node and comes back unescaped through
        /// query.Value on the receiver.
        /// </summary>
        public virtual bool OutRetomStringCommand(string command, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.OutRetomStringCommand(command, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.OutRetomStringCommand,
                                            new XText(command),
                                            postCommandAction);
        }

        /// <summary>
        /// Only a null root leads to Result 0; any text, including empty text, is passed to the
        /// driver.
        /// </summary>
        protected void OutRetomStringCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                bool res = OutRetomStringCommand(query.Value, () =>
                {
                    SendQuery(new XElement("Results", new XElement("Result",
                                  new XAttribute("Command", DriverCommandsEnum.OutRetomStringCommand), //response command
                                  new XAttribute("IsPostAction", true))));
                });
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.OutRetomStringCommand), //response command
                        new XAttribute("Result", "1"),
                        new XText(res.ToString())));
                return;
            }
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.OutRetomStringCommand), //response command
                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// The mode byte travels as its decimal text.
        /// </summary>
        public virtual bool SetSyncMasterSlave(byte mode,Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SetSyncMasterSlave(mode, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SetSyncMasterSlave,
                                            new XText(mode.ToString()),
                                            postCommandAction);
        }

        /// <summary>
        /// Text that is not a byte, e.g. "300" or "-1", skips the driver call, yet the reply still
        /// reads Result 1 with text False and no post-action message follows.
        /// </summary>
        protected void SetSyncMasterSlaveCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                byte mode;
                bool res = false;
                if (byte.TryParse(query.Value, out mode))
                    res = SetSyncMasterSlave(mode, () =>
                    {
                        SendQuery(new XElement("Results", new XElement("Result",
                                      new XAttribute("Command", DriverCommandsEnum.SetSyncMasterSlave), //response command
                                      new XAttribute("IsPostAction", true))));
                    });
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.SetSyncMasterSlave), //response command
                        new XAttribute("Result", "1"),
                        new XText(res.ToString())));
                return;
            }
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SetSyncMasterSlave), //response command
                    new XAttribute("Result", "0")));
        }

        
        /// <summary>
        /// Not virtual, unlike most command methods here; the number comes from the driver or from
        /// the peer's reply typed as int.
        /// </summary>
        public int GetRetomNumber()
        {
            if (_retomDriver != null)
                return _retomDriver.GetRetomNumber();
            return SendCommandFunction<int>(DriverCommandsEnum.GetRetomNumber,
                                               null,
                                               null);
        }

        /// <summary>
        /// No payload is read; the number goes back as decimal text in the immediate reply, with no
        /// post action.
        /// </summary>
        protected void GetRetomNumberCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                int ret = GetRetomNumber();
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.GetRetomNumber), //response command
                        new XAttribute("Result", "1"),
                        new XText(ret.ToString())));
                return;
            }
            xroot.Add(new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.GetRetomNumber), //response command
                           new XAttribute("Result", "0")));
        }
        /// <summary>
        /// Returns the driver's list or the peer's reply typed as string.
        /// </summary>
        public string ListOfOldSpecialDlls()
        {
            if (_retomDriver != null)
                return _retomDriver.ListOfOldSpecialDlls();
            else return SendCommandFunction<string>(DriverCommandsEnum.ListOfOldSpecialDlls,
                                                        null,
                                                        null);
        }
        /// <summary>
        /// A null list is sent as empty text.
        /// </summary>
        protected void ListOfOldSpecialDllsCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {

                string res = string.Empty;
                res = ListOfOldSpecialDlls();
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.ListOfOldSpecialDlls), //response command
                        new XAttribute("Result", "1"),
                        new XText(res ?? String.Empty)));
                return;
            }
            xroot.Add(new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.ListOfOldSpecialDlls), //response command
                           new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Overload with no post action; the receiving handler uses it, so running a DLL remotely
        /// never produces an IsPostAction message.
        /// </summary>
        public void RunSpecialOldDll(string dll)
        {
            RunSpecialOldDll(dll, null);
        }

        /// <summary>
        /// On the remote path the DLL name goes as an escaped text node through the untyped
        /// SendCommandFunction overload, with false as its last argument; nothing is returned to
        /// the caller.
        /// </summary>
        public void RunSpecialOldDll(string dll, Action postCommandAction)
        {
            if (_retomDriver != null)
                _retomDriver.RunSpecialOldDll(dll, postCommandAction);
            else SendCommandFunction(DriverCommandsEnum.RunSpecialOldDll,
                                            new XText(dll),
                                            postCommandAction, false);
        }

        /// <summary>
        /// The reply is always Result 1 with text 1, because RunSpecialOldDll returns nothing to
        /// report.
        /// </summary>
        protected void RunSpecialOldDllCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                RunSpecialOldDll(query.Value);
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.RunSpecialOldDll), //response command
                        new XAttribute("Result", "1"),
                        new XText("1")));
                return;
            }
            xroot.Add(new XElement("Result",
                           new XAttribute("Command", DriverCommandsEnum.RunSpecialOldDll), //response command
                           new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Both flags are attributes written by XmlConvert as lowercase true or false.
        /// </summary>
        public virtual bool SetWorkWithoutFaults(bool bDisableAllAvary, bool bDisableAvaryI_notConnect, Action postCommandAction)
        {
            if (_retomDriver != null)
                return _retomDriver.SetWorkWithoutFaults(bDisableAllAvary, bDisableAvaryI_notConnect, postCommandAction);
            return SendCommandFunction<bool>(DriverCommandsEnum.SetWorkWithoutFaults,
                                               new XElement("query",
                                                               new XAttribute("bDisableAllAvary", XmlConvert.ToString(bDisableAllAvary)),
                                                               new XAttribute("bDisableAvaryI_notConnect", XmlConvert.ToString(bDisableAvaryI_notConnect))),
                                               postCommandAction);
        }

        /// <summary>
        /// Reads the flags from the first child element; an absent or empty attribute leaves its
        /// flag false. XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws FormatException
        /// for anything else, such as True with a capital letter.
        /// </summary>
        protected void SetWorkWithoutFaultsCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                bool bDisableAllAvary = false,
                     bDisableAvaryI_notConnect = false;
                XAttribute xAtr;
                query = query.FirstNode as XElement;
                xAtr = query.Attribute("bDisableAllAvary");
                if (xAtr != null && !String.IsNullOrEmpty(xAtr.Value))
                    bDisableAllAvary = System.Xml.XmlConvert.ToBoolean(xAtr.Value);
                xAtr = query.Attribute("bDisableAvaryI_notConnect");
                if (xAtr != null && !String.IsNullOrEmpty(xAtr.Value))
                    bDisableAvaryI_notConnect = System.Xml.XmlConvert.ToBoolean(xAtr.Value);

                bool res = SetWorkWithoutFaults(bDisableAllAvary, bDisableAvaryI_notConnect, () =>
                {
                    SendQuery(new XElement("Results", new XElement("Result",
                                  new XAttribute("Command", DriverCommandsEnum.SetWorkWithoutFaults), //response command
                                  new XAttribute("IsPostAction", true))));
                });
                xroot.Add(new XElement("Result",
                        new XAttribute("Command", DriverCommandsEnum.SetWorkWithoutFaults), //response command
                        new XAttribute("Result", "1"),
                        new XText(res.ToString())));
                return;
            }
            xroot.Add(new XElement("Result",
                    new XAttribute("Command", DriverCommandsEnum.SetWorkWithoutFaults), //response command
                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// With a driver attached the tuple comes from it directly. Otherwise the command is sent
        /// and the calling thread blocks on waiteResultEvent until the callback has filled
        /// currentVersion and requiredVersion from the reply's RetomVersion and RequiredVersion
        /// children.
        /// </summary>
        public virtual Tuple<string,string> GetRetomFirmwareVersion()
        {
            AutoResetEvent waiteResultEvent = new AutoResetEvent(false);
            if (_retomDriver != null)
            {
                return _retomDriver.GetRetomFirmwareVersion();
            }
            string currentVersion=null,
                   requiredVersion=null;
            SendCommandFunction(DriverCommandsEnum.GetRetomFirmwareVersion,
                                null,
                                (xquery) =>
                                {
                                    // A null reply leaves the event unset, so the method keeps
                                    // waiting for a later non-null reply; WaitOne has no timeout.
                                    if (xquery != null)
                                    {
                                        // Either child may be absent, leaving that half of the
                                        // tuple null.
                                        XElement xchild = xquery.Element(XName.Get("RetomVersion"));
                                        if (xchild != null) currentVersion = xchild.Value;
                                        xchild = xquery.Element(XName.Get("RequiredVersion"));
                                        if (xchild != null) requiredVersion = xchild.Value;
                                        waiteResultEvent.Set();
                                    }
                                }, false);
            waiteResultEvent.WaitOne();
            return new Tuple<string, string>(currentVersion, requiredVersion);
        }

        /// <summary>
        /// Sends the versions twice: first as a separate IsPostAction message with RetomVersion and
        /// RequiredVersion children in CDATA, the shape the callback in GetRetomFirmwareVersion
        /// reads, then in xroot as the tuple's ToString text in the form (current, required).
        /// </summary>
        protected void GetRetomFirmwareVersionCommandResive(XElement query, XElement xroot)
        {
            Tuple<string, string> ret = GetRetomFirmwareVersion();
            if (ret != null)
            {
                // A null version yields an empty element, because XElement skips null content.
                this.SendQuery(new XElement("Results",
                                    new XElement("Result",
                                    new XAttribute("Command", DriverCommandsEnum.GetRetomFirmwareVersion),
                                    new XAttribute("IsPostAction", true),
                                    new XElement(XName.Get("RetomVersion"), ret.Item1 != null ? new XCData(ret.Item1) : null),
                                    new XElement(XName.Get("RequiredVersion"), ret.Item2 != null ? new XCData(ret.Item2) : null))));
            }
            xroot.Add(new XElement("Result",
                                    new XAttribute("Command", DriverCommandsEnum.GetRetomFirmwareVersion),
                                    new XAttribute("Result", "1"),
                                    new XText(ret != null ? ret.ToString() : String.Empty)));
        }
        
        /// <summary>
        /// Synchronous form: with no driver it sends the command and blocks until the callback
        /// runs; an empty reply text leaves the result null.
        /// </summary>
        public virtual string UpdateRetomFirmware()
        {
            AutoResetEvent queryRecive = new AutoResetEvent(false);
            if (_retomDriver != null)
            {
                return _retomDriver.UpdateRetomFirmware();
            }
            string outStr = null;
            SendCommandFunction(DriverCommandsEnum.UpdateRetomFirmware, null,
                                (query) =>
                                {
                                    if (!String.IsNullOrEmpty(query.Value))
                                        outStr = query.Value;
                                    queryRecive.Set();
                                }, false);
            queryRecive.WaitOne();
            return outStr;
        }

        /// <summary>
        /// Asynchronous form. On the remote path, when the reply arrives this side sends its own
        /// IsPostAction message back over the pipe and then passes the reply text to
        /// postCommandAction, which may be null.
        /// </summary>
        public virtual void UpdateRetomFirmware(Action<string> postCommandAction)
        {
            if (_retomDriver != null)
            {
                _retomDriver.UpdateRetomFirmware(postCommandAction);
                return;
            }
            SendCommandFunction(DriverCommandsEnum.UpdateRetomFirmware, null,
                                (query) =>
                                {
                                    this.SendQuery(new XElement("Results",
                                                    new XElement("Result",
                                                    new XAttribute("Command", DriverCommandsEnum.UpdateRetomFirmware),
                                                    new XAttribute("IsPostAction", true))));
                                    if (postCommandAction != null)
                                        postCommandAction(query.Value);
                                }, false);
        }

        /// <summary>
        /// Acknowledges at once with Result 1; the firmware result follows later as an IsPostAction
        /// message whose CDATA holds the result text, or an empty string for null or empty.
        /// </summary>
        protected void UpdateRetomFirmwareCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                UpdateRetomFirmware((string result) =>
                {
                    SendQuery(new XElement("Results",
                                new XElement("Result",
                                new XAttribute("Command", DriverCommandsEnum.UpdateRetomFirmware),
                                new XAttribute("IsPostAction", true),
                                new XCData(String.IsNullOrEmpty(result)? "" : result))));
                });
                xroot.Add(new XElement("Result",
                                       new XAttribute("Command", DriverCommandsEnum.UpdateRetomFirmware),
                                       new XAttribute("Result", "1")));
                return;
            }
            xroot.Add(new XElement("Result",
                                    new XAttribute("Command", DriverCommandsEnum.UpdateRetomFirmware),
                                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Overload with no post action.
        /// </summary>
        public virtual void SetContactBounceTime(int tick)
        {
            SetContactBounceTime(tick, null);
        }

        /// <summary>
        /// The tick count travels inside a &lt;query&gt; element as invariant text written by
        /// XmlConvert.
        /// </summary>
        public virtual void SetContactBounceTime(int tick, Action postCommandAction)
        {
            if (_retomDriver != null)
            {
                _retomDriver.SetContactBounceTime(tick, postCommandAction);
                return;
            }
            SendCommandFunction(DriverCommandsEnum.SetContactBounceTime,
                                new XElement("query", new XText(XmlConvert.ToString(tick))),
                                postCommandAction, false);
        }

        /// <summary>
        /// query.Value gathers the text under the Command element, i.e. the tick digits; e.g.
        /// &lt;query&gt;20&lt;/query&gt; gives "20" and tick 20. Empty or non-integer text yields
        /// Result 0, and a successful immediate reply has no text child, only Result 1.
        /// </summary>
        protected void SetContactBounceTimeCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null && !String.IsNullOrEmpty(query.Value))
            {
                int tick = -1;
                if (Int32.TryParse(query.Value, out tick))
                {
                    SetContactBounceTime(tick, () =>
                    {
                        SendQuery(new XElement("Results", new XElement("Result",
                                      new XAttribute("Command", DriverCommandsEnum.SetContactBounceTime), //response command
                                      new XAttribute("IsPostAction", true))));
                    });
                    xroot.Add(new XElement("Result",
                                        new XAttribute("Command", DriverCommandsEnum.SetContactBounceTime),
                                        new XAttribute("Result", "1")));
                    return;
                }
            }
            xroot.Add(new XElement("Result",
                                new XAttribute("Command", DriverCommandsEnum.SetContactBounceTime),
                                new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Internal rather than public. With a local driver the flag is set on the driver and
        /// postCommandAction runs synchronously on the calling thread; otherwise the value is sent
        /// as True or False text.
        /// </summary>
        internal void SetAllowCurrentsOverload(bool value, Action postCommandAction)
        {
            if (_retomDriver != null)
            {
                _retomDriver.IsAllowCurrentOverload = value;
                if (postCommandAction != null)
                    postCommandAction();
                return;
            }            
            SendCommandFunction(DriverCommandsEnum.SetAllowCurrentsOverload, new XText(value.ToString()), postCommandAction, false);

        }

        /// <summary>
        /// On success nothing is added to xroot: the only Result is the one the post action sends,
        /// with Result 1 and no IsPostAction flag, and the work item's own Results message goes out
        /// empty. An unparsable value gets Result 0.
        /// </summary>
        protected void SetAllowCurrentsOverloadCommandResive(XElement query, XElement xroot)
        {
             if(xroot != null)
            {
                bool value;
                if (bool.TryParse(query.Value, out value))
                {
                    SetAllowCurrentsOverload(value, () =>
                    {
                        SendQuery(new XElement("Results", new XElement("Result",
                                                      new XAttribute("Command", DriverCommandsEnum.SetAllowCurrentsOverload), //response command
                                                      new XAttribute("Result", "1"))));
                    });
                    return;
                }
            }
            xroot.Add(new XElement("Result",
                            new XAttribute("Command", DriverCommandsEnum.SetAllowCurrentsOverload),
                            new XAttribute("Result", "0")));
        }
        
        /// <summary>
        /// Every value is written with XmlConvert, so numbers use the invariant format whatever the
        /// culture.
        /// </summary>
        public virtual void SetModeTriangle(byte byTriangleModeUa1, byte byTriangleModeUb1, byte byTriangleModeUc1,
                                            double dK_3U0, double dK_Uni, double dK_Ufk, double dK_Uif, double dK_Uik, 
                                            Action postCommandAction)
        {
            if (_retomDriver != null)
            {
                _retomDriver.SetModeTriangle(byTriangleModeUa1, byTriangleModeUb1, byTriangleModeUc1,
                                            dK_3U0, dK_Uni, dK_Ufk, dK_Uif, dK_Uik,
                                            postCommandAction);
                return;
            }
            SendCommandFunction(DriverCommandsEnum.SetModeTriangle,
                                new XElement("SetModeTriangle",
                                    new XAttribute("byTriangleModeUa1", XmlConvert.ToString(byTriangleModeUa1)),
                                    new XAttribute("byTriangleModeUb1", XmlConvert.ToString(byTriangleModeUb1)),
                                    new XAttribute("byTriangleModeUc1", XmlConvert.ToString(byTriangleModeUc1)),
                                    new XAttribute("dK_3U0", XmlConvert.ToString(dK_3U0)),
                                    new XAttribute("dK_Uni", XmlConvert.ToString(dK_Uni)),
                                    new XAttribute("dK_Ufk", XmlConvert.ToString(dK_Ufk)),
                                    new XAttribute("dK_Uif", XmlConvert.ToString(dK_Uif)),
                                    new XAttribute("dK_Uik", XmlConvert.ToString(dK_Uik))),
                                postCommandAction, false);
        }

        protected void SetModeTriangleCommandResive(XElement query, XElement xroot)
        {
            if (xroot != null)
            {
                byte byTriangleModeUa1 = 0, byTriangleModeUb1 = 0, byTriangleModeUc1 = 0;
                double dK_3U0 = 1, dK_Uni = 1, dK_Ufk = 1, dK_Uif = 1, dK_Uik = 1;
                query = query.FirstNode as XElement;
                XAttribute xAtr = query.Attribute(XName.Get("byTriangleModeUa1"));
                if (xAtr != null)
                    byte.TryParse(xAtr.Value, out byTriangleModeUa1);
                xAtr = query.Attribute(XName.Get("byTriangleModeUb1"));
                if (xAtr != null)
                    byte.TryParse(xAtr.Value, out byTriangleModeUb1);
                xAtr = query.Attribute(XName.Get("byTriangleModeUc1"));
                if (xAtr != null)
                    byte.TryParse(xAtr.Value, out byTriangleModeUc1);
                xAtr = query.Attribute(XName.Get("dK_3U0"));
                if (xAtr != null)
                    dK_3U0 = XmlConvert.ToDouble(xAtr.Value);
                xAtr = query.Attribute(XName.Get("dK_Uni"));
                if (xAtr != null)
                    dK_Uni = XmlConvert.ToDouble(xAtr.Value);
                xAtr = query.Attribute(XName.Get("dK_Ufk"));
                if (xAtr != null)
                    dK_Ufk = XmlConvert.ToDouble(xAtr.Value);
                xAtr = query.Attribute(XName.Get("dK_Uif"));
                if (xAtr != null)
                    dK_Uif = XmlConvert.ToDouble(xAtr.Value);
                xAtr = query.Attribute(XName.Get("dK_Uik"));
                if (xAtr != null)
                    dK_Uik = XmlConvert.ToDouble(xAtr.Value);

                SetModeTriangle(byTriangleModeUa1, byTriangleModeUb1, byTriangleModeUc1,
                                            dK_3U0, dK_Uni, dK_Ufk, dK_Uif, dK_Uik, () => 
                                            {
                                                SendQuery(new XElement("Results", new XElement("Result",
                                                              new XAttribute("Command", DriverCommandsEnum.SetModeTriangle), //response command
                                                              new XAttribute("IsPostAction", true))));
                                            });
                
                // The reply always carries text 1, since SetModeTriangle returns nothing.
                xroot.Add(new XElement("Result",
                                        new XAttribute("Command", DriverCommandsEnum.SetModeTriangle),
                                        new XAttribute("Result", "1"),
                                        new XText("1")));
                return;
            }
            xroot.Add(new XElement("Result",
                                new XAttribute("Command", DriverCommandsEnum.SetModeTriangle),
                                new XAttribute("Result", "0")));
        }

        //--------------------------------------------------------------
        //Event

        private void ConnectedRetomDriverEvent()
        {
            // Sending side of driver events: each sender passes an EventsEnum ID and an optional
            // payload to the inherited SendEventFunction. Connected, Disconnected, PowerOn and
            // PowerOff send no payload.
            SendEventFunction(EventsEnum.IsConnected, null);
        }

        /// <summary>
        /// Receiving hook, reached from ParseQuery on a pool thread. The default only logs at Debug
        /// level and answers Result 0; an override fills xroot itself to report anything else.
        /// </summary>
        protected virtual void ConnectedRetomDriverEventResive(XElement query, XElement xroot)
        {
            Logging.LogWriteLine("** Unhandled Client Driver Event: IsConnected", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.IsConnected.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void DisconnectedRetomDriverEvent()
        {
            // Payload-free notification under the IsDisconnected ID.
            SendEventFunction(EventsEnum.IsDisconnected, null);
        }

        /// <summary>
        /// Default for IsDisconnected: Debug log line and Result 0.
        /// </summary>
        protected virtual void DisconnectedRetomDriverEventResive(XElement query, XElement xroot)
        {
            Logging.LogWriteLine("** Unhandled Client Driver Event: IsDisconnected", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.IsDisconnected.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void PowerOnRetomDriverEvent()
        {
            // Payload-free notification under the IsPowerOn ID.
            SendEventFunction(EventsEnum.IsPowerOn, null);
        }

        /// <summary>
        /// Default for IsPowerOn: Debug log line and Result 0.
        /// </summary>
        protected virtual void PowerOnRetomDriverEventResive(XElement query, XElement xroot)
        {
            Logging.LogWriteLine("** Unhandled Client Driver Event: IsPowerOn", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.IsPowerOn.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void PowerOffRetomDriverEvent()
        {
            // Payload-free notification under the IsPowerOff ID.
            SendEventFunction(EventsEnum.IsPowerOff, null);
        }

        /// <summary>
        /// Default for IsPowerOff: Debug log line and Result 0.
        /// </summary>
        protected virtual void PowerOffRetomDriverEventResive(XElement query, XElement xroot)
        {
            Logging.LogWriteLine("** Unhandled Client Driver Event: IsPowerOff", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.IsPowerOff.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void StartedRetomDriverEvent(object value)
        {
            // A null value is sent as the literal text null rather than an empty string, so the
            // receiver sees the same text as for a value whose ToString is "null".
            SendEventFunction(EventsEnum.IsStarted, new XCData(value != null ? value.ToString() : "null"));
        }

        protected virtual void StartedRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for IsStarted; the CDATA payload is not read here, only logged as unhandled.
            Logging.LogWriteLine("** Unhandled Client Driver Event: IsStarted", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.IsStarted.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void StopedRetomDriverEvent(object value)
        {
            // Same null handling as the Started event.
            SendEventFunction(EventsEnum.IsStoped, new XCData(value != null ? value.ToString() : "null"));
        }

        protected virtual void StopedRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for IsStoped; payload ignored, Result 0.
            Logging.LogWriteLine("** Unhandled Client Driver Event: IsStoped", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.IsStoped.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void StartRetomDriverEvent(XElement value)
        {
            // The XElement from ToXElement is sent unchanged as the payload.
            SendEventFunction(EventsEnum.EventStart, value);
        }

        protected virtual void StartRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for EventStart; an override can read the start arguments from the received
            // element.
            Logging.LogWriteLine("** Unhandled Client Driver Event: EventStart", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventStart.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void StopRetomDriverEvent(XElement value)
        {
            // The stop arguments' XElement is sent unchanged.
            SendEventFunction(EventsEnum.EventStop, value);
        }

        protected virtual void StopRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for EventStop; payload ignored, Result 0.
            Logging.LogWriteLine("** Unhandled Client Driver Event: EventStop", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventStop.ToString()),
                                    new XAttribute("Result", "0")));
        }
        private void ChangeDigitalInputRetomDriverEvent(XElement value)
        {
            // The digital input XElement is sent unchanged.
            SendEventFunction(EventsEnum.ChangeDigitalInput, value);
        }

        protected virtual void ChangeDigitalInputRetomDriverEventResive(XElement query, XElement xroot)
        {
            Logging.LogWriteLine("** Unhandled Client Driver Event: ChangeDigitalInput", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            // Passes the enum value without ToString; XAttribute converts it with ToString anyway,
            // so the attribute text matches the other hooks.
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.ChangeDigitalInput),
                                    new XAttribute("Result", "0")));
        }

        private void ChangeDigitalOutputRetomDriverEvent(XElement value)
        {
            // The digital output XElement is sent unchanged.
            SendEventFunction(EventsEnum.ChangeDigitalOutput, value);
        }

        protected virtual void ChangeDigitalOutputRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for ChangeDigitalOutput; payload ignored, Result 0.
            Logging.LogWriteLine("** Unhandled Client Driver Event: ChangeDigitalOutput", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.ChangeDigitalOutput.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void StateRetomDriverEvent(string value)
        {
            // A null state is sent as empty CDATA; ToString on a string returns the string itself.
            SendEventFunction(EventsEnum.EventState, value != null ? new XCData(value.ToString()) : new XCData(""));
        }

        protected virtual void StateRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for EventState; payload ignored, Result 0.
            Logging.LogWriteLine("** Unhandled Client Driver Event: EventState", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventState.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void FaultRetomDriverEvent(string value)
        {
            // value goes straight into XCData, which rejects null.
            SendEventFunction(EventsEnum.EventFault, new XCData(value));
        }

        protected virtual void FaultRetomDriverEventResive(XElement query, XElement xroot)
        {
            Logging.LogWriteLine("** Unhandled Client Driver Event: EventFault", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            // Unlike the other default hooks, this reply also carries IsXMLData written as false.
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventFault.ToString()),
                                    new XAttribute("IsXMLData",XmlConvert.ToString(false)),
                                    new XAttribute("Result", "0")));
        }

        private void ADCRetomDriverEvent(string value)
        {
            // The ADC string goes into CDATA unchanged and has to be non-null.
            SendEventFunction(EventsEnum.EventADC, new XCData(value));
        }

        protected virtual void ADCRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for EventADC; the CDATA data is not read, Result 0.
            Logging.LogWriteLine("** Unhandled Client Driver Event: EventADC", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventADC.ToString()),
                                    new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Builds a Query element whose Value attribute names the signal and whose CDATA holds the
        /// text; e.g. WatchDog_Stop with text t gives &lt;Query
        /// Value="WatchDog_Stop"&gt;&lt;![CDATA[t]]&gt;&lt;/Query&gt;. The watchdog branch and the
        /// general branch send the same shape.
        /// </summary>
        private void DefaultRetomDriverEvent(RetomStatusEnum eventID, string value)
        {
            switch (eventID)
            {
                case RetomStatusEnum.WatchDog_Start:
                case RetomStatusEnum.WatchDog_Stop:
                case RetomStatusEnum.WatchDog_TimeOut:
                    SendEventFunction(EventsEnum.EventDefault, new XElement("Query",
                                                                        new XAttribute("Value", eventID.ToString()),
                                                                        new XCData(value)));
                    return;
            }
            SendEventFunction(EventsEnum.EventDefault, new XElement("Query",
                                                                        new XAttribute("Value", eventID.ToString()),
                                                                        new XCData(value)));
        }

        protected virtual void DefaultRetomDriverEventResive(XElement query, XElement xroot)
        {
            // Default for EventDefault; the signal name and text are not read, Result 0.
            Logging.LogWriteLine("** Unhandled Client Driver Event: EventDefault", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventDefault.ToString()),
                                    new XAttribute("Result", "0")));
        }

        private void ChangeCurrentBankRetomDriverEvent(int value)
        {
            // The bank index is sent as decimal text in CDATA.
            SendEventFunction(EventsEnum.EventChangeCurrentBank, new XCData(value.ToString()));
        }

        /// <summary>
        /// ParseQuery calls this with two arguments, so ret is 0 there and the unhandled line is
        /// logged. An override can call the base with a non-zero ret to skip the log and report
        /// that value; e.g. ret 1 gives Result="1".
        /// </summary>
        protected virtual void ChangeCurrentBankRetomDriverEventResive(XElement query, XElement xroot, int ret = 0)
        {
            if (ret == 0)
                Logging.LogWriteLine("** Unhandled Client Driver Event: EventChangeCurrentBank", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventChangeCurrentBank.ToString()),
                                    new XAttribute("Result", ret.ToString())));
        }

        private void ResultRetomDriverEvent(string value)
        {
            // value has to be non-null, since ToString is called on it before it goes into CDATA.
            SendEventFunction(EventsEnum.EventResult, new XCData(value.ToString()));
        }

        /// <summary>
        /// Same ret convention as ChangeCurrentBankRetomDriverEventResive: 0 logs and reports 0,
        /// anything else is reported as given.
        /// </summary>
        protected virtual void ResultRetomDriverEventResive(XElement query, XElement xroot, int ret=0)
        {
            if(ret == 0)
                Logging.LogWriteLine("** Unhandled Client Driver Event: EventResult", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventResult.ToString()),
                                    new XAttribute("Result", ret.ToString())));
        }

        private void MasterSlaveSyncRetomDriverEvent(string value)
        {
            // The sync value is sent in CDATA and has to be non-null, since ToString is called on
            // it.
            SendEventFunction(EventsEnum.EventSyncMasterSlaveReady, new XCData(value.ToString()));
        }

        /// <summary>
        /// Same ret convention; ParseQuery's two-argument call yields the log line and Result 0.
        /// </summary>
        protected virtual void MasterSlaveSyncRetomDriverEventResive(XElement query, XElement xroot, int ret = 0)
        {
            if(ret == 0)
                Logging.LogWriteLine("** Unhandled Client Driver Event: MasterSlaveSyncEvent", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventSyncMasterSlaveReady.ToString()),
                                    new XAttribute("Result", ret.ToString())));
        }

        //---------------------------------------------------------------
        private void EventStateRetomDriverEvent(EventStateRetomArgs value)
        {
            // Nothing is sent when the argument or its State is null. Otherwise State is
            // serialised into a <root> element through an XmlWriter; disposing the writer at the
            // end of the using block flushes what was written into xel before it is sent.
            if (value != null)
                if (value.State != null)
                {
                    XElement xel = new XElement("root");
                    using (XmlWriter xmlw = xel.CreateWriter())
                        value.State.XSerialize(xmlw);
                    SendEventFunction(EventsEnum.EventStateRetom, xel);
                }
        }

        /// <summary>
        /// Same ret convention as the other hooks that take ret.
        /// </summary>
        protected virtual void EventStateRetomDriverEventResive(XElement query, XElement xroot, int ret=0)
        {
            if(ret == 0)
                Logging.LogWriteLine("** Unhandled Client Driver Event: EventStateRetom", LogLevelEnum.Debug);
            if (xroot == null)
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.EventStateRetom.ToString()),
                                    new XAttribute("Result", ret.ToString())));
        }
    
        private void ProgressChangedEvent(XElement value)
        {
            // Progress XML from ToXElement is forwarded without change.
            SendEventFunction(EventsEnum.ProgressChanged, value);
        }

        /// <summary>
        /// Same ret convention; ret 0 logs and reports Result 0.
        /// </summary>
        protected virtual void ProgressChangedEventResive(XElement query, XElement xroot, int ret = 0)
        {
            if (ret == 0)
                Logging.LogWriteLine("** Unhandled Client Driver Event: ProgressChanged", LogLevelEnum.Debug);
            if (xroot == null) 
                return;
            xroot.Add(new XElement("Result",
                                    new XAttribute("Event", EventsEnum.ProgressChanged.ToString()),
                                    new XAttribute("Result", ret.ToString())));
        }

        //----------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Cleared first so the server ReadThread loop ends after its current pass instead of
            // waiting for another client.
            _isListening = false;
            if (disposing)
            {
                // Sets the event that was handed to WaitForConnectionEx; this and the driver
                // cleanup happen only when disposing is true.
                if (_cancelEvent != null)
                    _cancelEvent.Set();
                if (_retomDriver != null)
                {
                    // The pool disposes the driver it was given, then clears the field, so any
                    // later command call takes the remote path.
                    _retomDriver.Dispose();
                    _retomDriver = null;
                }
            }
            
            // _cancelEvent is cleared only after base.Dispose returns, and it is not disposed
            // here.
            base.Dispose(disposing);
            _cancelEvent = null;
        }
    }
}
