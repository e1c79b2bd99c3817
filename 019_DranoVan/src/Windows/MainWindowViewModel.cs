/*
 * Drives a program's main window around the shared device info Info.RetomInfo. The constructor
 * reads the saved settings through MainWindowModel and applies their language and template.
 * Outside design mode it then joins or opens the pipe, hooks the device-info and working-device
 * events, and logs the start. The window calls LoadSettings once its handle exists and
 * SaveSettings while it closes; Dispose removes the device handlers and disposes the pipe ends.
 * The commands are made on first use and cached, and their can-execute checks read flags such as
 * CanStart, IsRetomRunning and CanPower, which the pipe and driver handlers update.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using RetBase.Programms;
using RetBase.Threading;
using RetBase.Tools;
using DranoVan.RetomConfig.View;
using DranoVan.Threading.Communication.Server;
using DranoVan.Windows.Base;
using DranoVan.Windows.Model;
using DranoVan.Windows.Resources;

namespace DranoVan.Windows
{
    /// <summary>
    /// View model of a program's main window. It loads the window's settings (Local/Global XML
    /// under AppData) and saves them on close, joins the shell's pipe when the program was
    /// started with "ServerID=...", follows the working devices' driver events and offers the
    /// File, Test and Options commands. A program overrides the File actions, Start/Stop and the
    /// On... hooks.
    /// </summary>
    public abstract class MainWindowViewModel : ViewModelBase
    {
        #region Nested types

        /// <summary>
        /// Settings being saved: handlers add their elements under xmlRoot.
        /// </summary>
        public class SavingSystemSettingsArg : EventArgs
        {
            /// <summary>
            /// SaveSettings keeps its own reference to this root and writes that reference after
            /// the handlers return, so handlers must add to this element; assigning a new element
            /// to the field is not saved.
            /// </summary>
            public XElement xmlRoot;

            public SavingSystemSettingsArg(XElement root)
            {
                xmlRoot = root;
            }
        }

        /// <summary>
        /// Progress shown in the status bar.
        /// </summary>
        public class TestProgressBar : PropertyChangedBase
        {
            /// <summary>
            /// Value starts at 0 and Maximum at 100 until a program sets them.
            /// </summary>
            private double _value;
            private double _maximum = 100;

            public double Value
            {
                get { return _value; }
                // PropertyChanged is raised only on a real change, so setting the same number
                // again causes no update.
                set { if (_value != value) { _value = value; RaisePropertyChanged("Value"); } }
            }

            public double Maximum
            {
                get { return _maximum; }
                set { if (_maximum != value) { _maximum = value; RaisePropertyChanged("Maximum"); } }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Shared device info that the pipe handlers, commands and device handlers all read and
        /// change; Dispose detaches this view model's handlers from it.
        /// </summary>
        protected Info _retomInfo = Info.RetomInfo;

        private readonly MainWindowModel _model;
        /// <summary>
        /// _pool is the end this program talks through: the client end when the program was started
        /// by the shell, else the first of _servers. _servers holds every end made in
        /// ConnectToServer, each one wired there and each one disposed in Dispose.
        /// </summary>
        private MessageServer _pool;
        private readonly List<MessageServer> _servers = new List<MessageServer>();
        private readonly TestProgressBar _progressBar = new TestProgressBar();

        private bool _isRetomRunning;
        private bool _isConnected;
        private bool _canPower;
        private bool _canStart = true;
        private bool _canDemoModeControl;
        /// <summary>
        /// Save and Save As start enabled and stay so unless a program sets the protected
        /// CanFileSave or CanFileSaveAs.
        /// </summary>
        private bool _canFileSave = true;
        private bool _canFileSaveAs = true;
        private MainThreadStatus _threadStatus;

        /// <summary>
        /// Each command field is filled on the first read of its property and then reused, so every
        /// binding gets the same command instance.
        /// </summary>
        private RelayCommand _fileNewCommand;
        private RelayCommand _fileOpenCommand;
        private RelayCommand _fileSaveCommand;
        private RelayCommand _fileSaveAsCommand;
        private RelayCommand _exitCommand;
        private RelayCommand _startCommand;
        private RelayCommand _stopCommand;
        private RelayCommand _pauseCommand;
        private RelayCommand _connectCommand;
        private RelayCommand _powerCommand;
        private RelayCommand _hardwareSettingsCommand;
        private RelayCommand _testObjectCommand;
        private RelayCommand _advancedModeCommand;
        private RelayCommand _demoModeCommand;
        private RelayCommand _languageCommand;
        private RelayCommand _aboutCommand;
        private RelayCommand _helpCommand;

        #endregion

        #region Constructor

        protected MainWindowViewModel()
        {
            // Deserialize receives the name of the assembly that declares the concrete subclass,
            // not the name of this framework's assembly.
            string name = Assembly.GetAssembly(GetType()).GetName().Name;
            XElement systemRoot, globalRoot;
            // Deserialize also returns the two raw settings roots. They are kept so that
            // LoadSettings can pass them to the From... hooks and SaveSettings can extend the
            // global one.
            _model = MainWindowModel.Deserialize(out systemRoot, out globalRoot, name);
            SystemSettingsXElement = systemRoot;
            GlobalSettingsXElement = globalRoot;

            // The saved language and template are applied only when the settings hold one; a null
            // or empty value keeps the current language or template.
            if (!string.IsNullOrEmpty(_model.Language))
                LocalizationClassBase.Language = _model.Language;
            if (!string.IsNullOrEmpty(_model.Template))
                LocalizationClassBase.Template = _model.Template;

            // The language settings above are applied in the designer too, but the pipe and the
            // device subscriptions below are skipped there.
            if (RetBase.Tools.DesignMode.IsInDesignMode)
                return;

            // The pipe is joined first, so a configuration taken from the shell is already in
            // _retomInfo when the working devices are subscribed below.
            ConnectToServer();

            _retomInfo.InfoChangeEvent += RetomInfo_InfoChangeEvent;
            // Changes to the working devices are followed only when the collection raises
            // CollectionChanged; otherwise only the devices present now are subscribed.
            if (_retomInfo.WorkingRetoms is INotifyCollectionChanged)
                ((INotifyCollectionChanged)_retomInfo.WorkingRetoms).CollectionChanged += (sender, e) => OnWorkingRetomCollectionChanged(sender, e);
            foreach (Retom retom in _retomInfo.WorkingRetoms)
                SubscribeRetom(retom);

            Logging.LogWriteLine(LanguageResource.GetResource().Loging_StartApplication);
        }

        /// <summary>
        /// "ServerID=guid" joins the shell's pipe as a client and takes the device configuration
        /// from it; without it this program is the shell and opens the server itself, one instance
        /// of the pipe for each program it may serve at once (Constants.NumThreads).
        /// </summary>
        private void ConnectToServer()
        {
            ILanguageResource res = LanguageResource.GetResource();
            // A missing or empty ServerID makes this program the shell.
            string serverId = GetCommandLineValue("ServerID");
            if (!string.IsNullOrEmpty(serverId))
            {
                // IsConnected is checked once, right after the end is made; this method makes no
                // second attempt.
                _pool = new MessageServer(true, serverId);
                // The client end goes into _servers too, so it gets the handlers below and is
                // disposed with the other ends.
                _servers.Add(_pool);
                if (_pool.IsConnected)
                {
                    Logging.LogWriteLine(string.Format(res.Loging_ConnectedToServerMessage, serverId));
                    // As on the shell's side below, the device info's configuration calls go
                    // through this end from now on.
                    _retomInfo.Client = _pool;
                    try
                    {
                        // The devices and channels are those the shell works with.
                        XElement config = _pool.GetRetomConfig();
                        if (config != null)
                        {
                            // LoadValue is switched on for this one load and is then set back to
                            // what it was before.
                            bool load = ValueAttribute.LoadValue;
                            ValueAttribute.LoadValue = true;
                            _retomInfo.FromXElement(config);
                            ValueAttribute.LoadValue = load;
                        }
                        // The advanced mode follows the shell's. Because this client is connected,
                        // the setter also sends the value back to the shell when it changed.
                        IsAdvancedMode = _pool.GetAdvancedMode();
                    }
                    catch (Exception ex)
                    {
                        // A failed query is only logged, and the program goes on with whatever
                        // configuration _retomInfo already held.
                        Logging.LogWriteException(ex);
                    }
                }
                else
                {
                    // When the shell can't be reached, the error is logged and _pool stays an
                    // unconnected client end, so none of the setters forward anything over it.
                    Logging.LogWriteLine(string.Format(res.Loging_CanNOT_ConnectedToServerMessage, serverId), Logging.LogLevelEnum.Error);
                }
            }
            else
            {
                // All server ends share one new GUID; with Constants.NumThreads of 3, for example,
                // three ends are made and _pool is the first. NumThreads must be at least 1, or
                // _servers[0] throws.
                string guid = Guid.NewGuid().ToString();
                for (int i = 0; i < Constants.NumThreads; i++)
                    _servers.Add(new MessageServer(false, guid));
                _pool = _servers[0];
                // Only the shell starts as master; in the client branch IsMaster is left as it
                // was.
                _retomInfo.IsMaster = true;
                // This program's calls on the devices' configuration go to the server end (and from
                // it to the program joined to it).
                _retomInfo.Client = _pool;
            }
            // The devices are this program's to start once it has joined the shell, or when it
            // serves itself.
            if (!_pool.IsClient || _pool.IsConnected)
                CanStart = true;

            foreach (MessageServer server in _servers)
            {
                // In the shell every end is a server, and in a started program the only end is the
                // client, so this block runs only in the shell.
                if (!server.IsClient)
                {
                    // A started program that connects its devices takes them over until it releases
                    // them; meanwhile this program is not their master. Every program served learns
                    // which program (its UID) took or released them.
                    server.GetMasterMode = pool =>
                    {
                        // The request is granted every time it comes (the lambda returns true),
                        // and this program stays non-master until ReleaseMasterMode runs.
                        _retomInfo.IsMaster = false;
                        // ForEach covers every end in _servers, including the end whose program
                        // took the devices.
                        _servers.ForEach(s => s.ServerIsBusy(pool.Remote_UID));
                        return true;
                    };
                    server.ReleaseMasterMode = pool =>
                    {
                        _retomInfo.IsMaster = true;
                        _servers.ForEach(s => s.ServerIsFree(pool.Remote_UID));
                    };
                }
                // Unlike the setters below, the configuration is serialized without Invoke, on
                // whatever thread the pipe calls from.
                server.GetRetomConfigXMLFunc = () => _retomInfo.XSerialize();
                server.SetRetomConfigXMLAction = (config, done) =>
                {
                    // The new configuration is applied through the view model's Invoke, and done
                    // is called after that call returns, so the sender learns that the change was
                    // taken.
                    Invoke(() => _retomInfo.FromXElementWithValue(config));
                    if (done != null)
                        done();
                };
                // The incoming value goes through the IsAdvancedMode setter, so it is also stored
                // in the model that SaveSettings writes.
                server.SetAdvancedModeAction = (isAdvanced, sender) => Invoke(() => IsAdvancedMode = isAdvanced);
                server.GetAdvancedModeFunction = () => IsAdvancedMode;
                // Devices taken by another program can't be started from here until they are
                // released; the program that took them is told too and keeps them.
                server.ServerBusy += uid => { CanStart = uid == ProgrammUID; OnServerBusy(uid); };
                // Together with the busy handler above: if this program's UID is 5, a busy notice
                // for 5 keeps CanStart true, a busy notice for 7 makes it false, and a free notice
                // for any UID makes it true again.
                server.ServerFree += uid => { CanStart = true; OnServerFree(uid); };
            }
        }

        /// <summary>
        /// UID of this program, which it greets the shell with.
        /// </summary>
        private static int ProgrammUID
        {
            get
            {
                // GetProgrammUID also returns the program type through the out parameter; only the
                // UID is used here.
                ApplicationPluginConstants.ProgrammType type;
                return MessageServer.GetProgrammUID(out type);
            }
        }

        /// <summary>
        /// Value of a "Name=value" argument of the command line, or null.
        /// </summary>
        protected static string GetCommandLineValue(string name)
        {
            // The name is matched case-insensitively and the first match wins. For example,
            // "serverid=abc" gives "abc", while "ServerID=" gives an empty string, which
            // ConnectToServer treats like a missing argument.
            string prefix = name + "=";
            return Environment.GetCommandLineArgs()
                .Where(a => a.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.Substring(prefix.Length))
                .FirstOrDefault();
        }

        #endregion

        #region Settings

        /// <summary>
        /// Root of this window's settings file (Settings.xml under the program's folder in AppData).
        /// </summary>
        public XElement SystemSettingsXElement { get; private set; }

        /// <summary>
        /// Root of the settings shared by all programs.
        /// </summary>
        public XElement GlobalSettingsXElement { get; private set; }

        /// <summary>
        /// Both paths come from the model, and SaveSettings creates their folders before it writes
        /// the files.
        /// </summary>
        public string AppSystemSettingsPath
        {
            get { return _model.AppSystemSettingsPath; }
        }

        public string AppGlobalSettingsPath
        {
            get { return _model.AppGlobalSettingsPath; }
        }

        /// <summary>
        /// Raised while the settings are saved; handlers (the DockManager) add their elements.
        /// </summary>
        public event EventHandler<SavingSystemSettingsArg> SavingSettings;

        /// <summary>
        /// Takes the window's place and size from the settings and applies the saved settings
        /// to the view model.
        /// </summary>
        internal void LoadSettings(Window window)
        {
            // Size and place are restored only when both saved sizes are positive, so a saved size
            // of 0 keeps the window's own size and startup location. Manual makes WPF use the
            // saved Top and Left instead of a startup rule.
            if (_model.WindowWidth > 0 && _model.WindowHeight > 0)
            {
                window.Width = _model.WindowWidth;
                window.Height = _model.WindowHeight;
                window.Top = _model.WindowTop;
                window.Left = _model.WindowLeft;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
            }
            // A saved Minimized state is skipped, so the settings alone can't open the window
            // minimized.
            if (_model.WindowState != WindowState.Minimized)
                window.WindowState = _model.WindowState;

            // The subclass hooks run after the window's place has been set; MainWindow calls this
            // method from SourceInitialized.
            FromXElement(SystemSettingsXElement);
            FromGlobalXElement(GlobalSettingsXElement);
        }

        /// <summary>
        /// Writes the window's and the global settings files.
        /// </summary>
        internal void SaveSettings(Window window)
        {
            // The state is saved on every close, but size and place only in the Normal state, so
            // closing a maximized window keeps the last normal size for the next start.
            _model.WindowState = window.WindowState;
            if (window.WindowState == WindowState.Normal)
            {
                _model.WindowWidth = window.ActualWidth;
                _model.WindowHeight = window.ActualHeight;
                _model.WindowTop = window.Top;
                _model.WindowLeft = window.Left;
            }
            _model.Language = LocalizationClassBase.Language;
            _model.Template = LocalizationClassBase.Template;
            _model.IsAdvancedMode = IsAdvancedMode;

            try
            {
                // The window root is rebuilt on each save, in this order: the model's elements,
                // then ToXElement, then the SavingSettings handlers. The result replaces
                // SystemSettingsXElement.
                XElement root = new XElement("root", _model.Serialize());
                root = ToXElement(root);
                EventHandler<SavingSystemSettingsArg> handler = SavingSettings;
                if (handler != null)
                    handler(this, new SavingSystemSettingsArg(root));
                SystemSettingsXElement = root;
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(_model.AppSystemSettingsPath));
                root.Save(_model.AppSystemSettingsPath);

                // Unlike the window root, the global root that was already loaded is reused and
                // extended; a new root is made only when none is held.
                XElement globalRoot = GlobalSettingsXElement ?? new XElement("root");
                _model.SerializeGlobal(globalRoot);
                globalRoot = ToGlobalXElement(globalRoot);
                GlobalSettingsXElement = globalRoot;
                Directory.CreateDirectory(Path.GetDirectoryName(_model.AppGlobalSettingsPath));
                globalRoot.Save(_model.AppGlobalSettingsPath);
            }
            catch (Exception ex)
            {
                // Any failure, such as a write error, is only logged and the close goes on. If the
                // window file fails, the global file is not written.
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Adds the program's own settings to the window's settings root.
        /// </summary>
        protected virtual XElement ToXElement(XElement xmlRoot)
        {
            // The default adds nothing. An override returns the root to save, which may be the
            // same element it received.
            return xmlRoot;
        }

        /// <summary>
        /// Called once, from LoadSettings, with SystemSettingsXElement as it was read in the
        /// constructor.
        /// </summary>
        protected virtual void FromXElement(XElement xmlRoot)
        {
        }

        /// <summary>
        /// Adds the program's own settings to the global settings root.
        /// </summary>
        protected virtual XElement ToGlobalXElement(XElement xmlRoot)
        {
            return xmlRoot;
        }

        protected virtual void FromGlobalXElement(XElement xmlRoot)
        {
            if (xmlRoot == null)
                return;
            // For example, <WinowSettings><IsAdvancedMode>true</IsAdvancedMode></WinowSettings>
            // under the root turns the advanced mode on.
            XElement advanced = xmlRoot.Element("WinowSettings") != null ? xmlRoot.Element("WinowSettings").Element("IsAdvancedMode") : null;
            bool isAdvanced;
            // A client, connected or not, ignores the saved value because its mode comes from the
            // shell. A text that bool.TryParse rejects is ignored too.
            if (advanced != null && bool.TryParse(advanced.Value, out isAdvanced) && (_pool == null || !_pool.IsClient))
                IsAdvancedMode = isAdvanced;
        }

        #endregion

        #region State

        /// <summary>
        /// Like the flags that follow, this raises PropertyChanged only on a change. Nothing in
        /// this class sets it to true; Stop sets it to false.
        /// </summary>
        public bool IsRetomRunning
        {
            get { return _isRetomRunning; }
            set
            {
                if (_isRetomRunning != value)
                {
                    _isRetomRunning = value;
                    RaisePropertyChanged("IsRetomRunning");
                }
            }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    RaisePropertyChanged("IsConnected");
                }
            }
        }

        public bool CanPower
        {
            get { return _canPower; }
            set
            {
                if (_canPower != value)
                {
                    _canPower = value;
                    RaisePropertyChanged("CanPower");
                }
            }
        }

        /// <summary>
        /// Read live from the device info, with no change event of its own; the power command and
        /// the driver's PowerOn/PowerOff events raise it.
        /// </summary>
        public bool IsPowerOn
        {
            get { return _retomInfo.IsPowerOn; }
        }

        public bool IsAdvancedMode
        {
            // Kept in the model so that SaveSettings writes it; a client connected to the shell
            // forwards each change to the shell.
            get { return _model.IsAdvancedMode; }
            set
            {
                if (_model.IsAdvancedMode != value)
                {
                    _model.IsAdvancedMode = value;
                    if (_pool != null && _pool.IsClient && _pool.IsConnected)
                        _pool.SetAdvancedMode(value);
                    RaisePropertyChanged("IsAdvancedMode");
                }
            }
        }

        public bool IsDemoMode
        {
            // Kept in the device info rather than the settings model, so it is not among the
            // values SaveSettings puts into the model.
            get { return _retomInfo.IsDemoMode; }
            set
            {
                if (_retomInfo.IsDemoMode != value)
                {
                    _retomInfo.IsDemoMode = value;
                    if (_pool != null && _pool.IsClient && _pool.IsConnected)
                        _pool.SetDemoMode(value);
                    RaisePropertyChanged("IsDemoMode");
                }
            }
        }

        /// <summary>
        /// Whether the program lets the user switch the demo mode.
        /// </summary>
        public virtual bool CanDemoModeControl
        {
            get { return _canDemoModeControl; }
            set
            {
                if (_canDemoModeControl != value)
                {
                    _canDemoModeControl = value;
                    RaisePropertyChanged("CanDemoModeControl");
                }
            }
        }

        /// <summary>
        /// The protected setter leaves changes to this class and its subclasses, here mainly the
        /// pipe's busy and free notices.
        /// </summary>
        public virtual bool CanStart
        {
            get { return _canStart; }
            protected set
            {
                if (_canStart != value)
                {
                    _canStart = value;
                    RaisePropertyChanged("CanStart");
                }
            }
        }

        /// <summary>
        /// Unlike the flags above, these two raise no change event; only the file commands'
        /// can-execute checks read them.
        /// </summary>
        protected virtual bool CanFileSave
        {
            get { return _canFileSave; }
            set { _canFileSave = value; }
        }

        protected virtual bool CanFileSaveAs
        {
            get { return _canFileSaveAs; }
            set { _canFileSaveAs = value; }
        }

        /// <summary>
        /// Blocked while a test runs; HardwareSettings(true) can still open the dialog read-only.
        /// </summary>
        protected virtual bool CanHardwareSettings
        {
            get { return !IsRetomRunning; }
        }

        /// <summary>
        /// Language of the interface, such as "ru-RU".
        /// </summary>
        public string Language
        {
            // Reads the global language. PropertyChanged for it is raised only by SetLanguage.
            get { return LocalizationClassBase.Language; }
        }

        public MainThreadStatus ThreadStatus
        {
            get { return _threadStatus; }
            set
            {
                if (_threadStatus != value)
                {
                    _threadStatus = value;
                    RaisePropertyChanged("ThreadStatus");
                }
            }
        }

        /// <summary>
        /// The same instance for the whole life of the view model; programs change its Value and
        /// Maximum.
        /// </summary>
        public TestProgressBar ProgressBar
        {
            get { return _progressBar; }
        }

        #endregion

        #region File

        /// <summary>
        /// Every program supplies these file actions, and the commands below call them.
        /// </summary>
        public abstract void FileNew();

        public abstract void FileOpen();

        public abstract void FileSave();

        public abstract void FileSaveAs();

        public ICommand FileNewCommand
        {
            get { return _fileNewCommand ?? (_fileNewCommand = new RelayCommand(param => FileNew())); }
        }

        public ICommand FileOpenCommand
        {
            get { return _fileOpenCommand ?? (_fileOpenCommand = new RelayCommand(param => FileOpen())); }
        }

        public ICommand FileSaveCommand
        {
            // Save and Save As are gated by CanFileSave and CanFileSaveAs, while New and Open have
            // no check.
            get { return _fileSaveCommand ?? (_fileSaveCommand = new RelayCommand(param => FileSave(), param => CanFileSave)); }
        }

        public ICommand FileSaveAsCommand
        {
            get { return _fileSaveAsCommand ?? (_fileSaveAsCommand = new RelayCommand(param => FileSaveAs(), param => CanFileSaveAs)); }
        }

        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand(param =>
                {
                    // Closing goes through the window, so MainWindow's OnClosing saves the
                    // settings and OnClosed disposes this view model. When Parent is not a Window,
                    // nothing happens.
                    Window window = Parent as Window;
                    if (window != null)
                        window.Close();
                }));
            }
        }

        #endregion

        #region Test

        /// <summary>
        /// Connects the working devices when needed, powers them on, then runs action with this
        /// view model.
        /// </summary>
        public virtual void Start(Action<MainWindowViewModel> action)
        {
            // Connect runs first, and its callback returns at once unless all working devices
            // connected, so in that case action never runs.
            Connect(vm =>
            {
                if (!IsConnected)
                    return;
                // When the power is off, action waits for the PowerOn success callback; a power
                // failure is only logged and action is skipped.
                if (!_retomInfo.IsPowerOn)
                    _retomInfo.RetomCommands.PowerOnCommand(c => { if (action != null) action(this); }, ex => Logging.LogWriteException(ex));
                else if (action != null)
                    action(this);
            });
        }

        public virtual void Start()
        {
            Start(null);
        }

        public virtual void Stop()
        {
            _retomInfo.RetomCommands.StopProcessCommand();
            IsRetomRunning = false;
        }

        public virtual void Pause()
        {
        }

        /// <summary>
        /// Connects the working devices; postAction runs once they answered (IsConnected tells
        /// the result).
        /// </summary>
        public void Connect(Action<MainWindowViewModel> postAction = null)
        {
            // When the devices are already connected, postAction runs at once and no command is
            // sent.
            if (IsConnected)
            {
                if (postAction != null)
                    postAction(this);
                return;
            }
            try
            {
                _retomInfo.RetomCommands.ConnectCommand(c =>
                {
                    // Connected means at least one working device and every one of them connected.
                    // For example, two devices with one down give false, and an empty list gives
                    // false.
                    IsConnected = _retomInfo.WorkingRetoms.Count > 0 && _retomInfo.WorkingRetoms.All(r => r.IsConnected);
                    CanPower = IsConnected;
                    if (postAction != null)
                        postAction(this);
                }, ex =>
                {
                    // postAction is not called on a device error, so a Start waiting on this never
                    // runs its action.
                    IsConnected = false;
                    Logging.LogWriteException(ex);
                });
            }
            catch (Exception ex)
            {
                // An exception thrown by ConnectCommand itself is handled like the error callback.
                IsConnected = false;
                Logging.LogWriteException(ex);
            }
        }

        public ICommand StartCommand
        {
            // Start needs the devices free (CanStart) and no test running.
            get { return _startCommand ?? (_startCommand = new RelayCommand(param => Start(), param => CanStart && !IsRetomRunning)); }
        }

        public ICommand StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new RelayCommand(param => Stop(), param => IsRetomRunning)); }
        }

        public ICommand PauseCommand
        {
            get { return _pauseCommand ?? (_pauseCommand = new RelayCommand(param => Pause(), param => IsRetomRunning)); }
        }

        public ICommand ConnectCommand
        {
            get { return _connectCommand ?? (_connectCommand = new RelayCommand(param => Connect())); }
        }

        public ICommand PowerCommand
        {
            get
            {
                return _powerCommand ?? (_powerCommand = new RelayCommand(param =>
                {
                    // Toggles by the current power state. IsPowerOn is announced right after the
                    // command call, and the driver events announce it again when the devices
                    // report.
                    if (_retomInfo.IsPowerOn)
                        _retomInfo.RetomCommands.PowerOffCommand();
                    else
                        _retomInfo.RetomCommands.PowerOnCommand();
                    RaisePropertyChanged("IsPowerOn");
                }, param => CanPower && !IsRetomRunning));
            }
        }

        #endregion

        #region Options

        /// <summary>
        /// Opens the device configuration dialog; a running test makes it read-only.
        /// </summary>
        public virtual bool HardwareSettings()
        {
            return HardwareSettings(IsRetomRunning);
        }

        public bool HardwareSettings(bool isReadOnly, RetomConfigTabContent selectedTab = RetomConfigTabContent.RetomFinder, bool isAdvancedMode = false)
        {
            // The dialog opens in advanced mode when either the caller asks for it or the program
            // is in advanced mode. Its owner is the parent window, or none when Parent is not a
            // Window.
            return RetomConfigView.ShowRetomConfigDialog(Parent as Window, selectedTab, isReadOnly, isAdvancedMode || IsAdvancedMode);
        }

        public ICommand HardwareSettingsCommand
        {
            // The command is disabled while CanHardwareSettings is false, which by default is
            // while a test runs.
            get { return _hardwareSettingsCommand ?? (_hardwareSettingsCommand = new RelayCommand(param => HardwareSettings(), param => CanHardwareSettings)); }
        }

        /// <summary>
        /// Opens the test object of the program.
        /// </summary>
        public virtual void TestObject()
        {
        }

        public ICommand TestObjectCommand
        {
            get { return _testObjectCommand ?? (_testObjectCommand = new RelayCommand(param => TestObject())); }
        }

        public ICommand AdvancedModeCommand
        {
            // The toggle goes through the setter, so a client connected to the shell forwards it.
            get { return _advancedModeCommand ?? (_advancedModeCommand = new RelayCommand(param => IsAdvancedMode = !IsAdvancedMode)); }
        }

        public ICommand DemoModeCommand
        {
            // Demo mode can be toggled only when the program allows it and no test is running.
            get { return _demoModeCommand ?? (_demoModeCommand = new RelayCommand(param => IsDemoMode = !IsDemoMode, param => CanDemoModeControl && !IsRetomRunning)); }
        }

        /// <summary>
        /// Switches the interface language; parametr is the culture name ("ru-RU", "en-US").
        /// </summary>
        public virtual void SetLanguage(object parametr)
        {
            string language = parametr as string;
            // A null, non-string or empty parameter does nothing.
            if (string.IsNullOrEmpty(language))
                return;
            LocalizationClassBase.Language = language;
            // A client connected to the shell also sends the new language to the shell.
            if (_pool != null && _pool.IsClient && _pool.IsConnected)
                _pool.SetLocalization(language);
            Logging.LogWriteLine(string.Format(LanguageResource.GetResource().Loging_SetLanguage, language));
            RaisePropertyChanged("Language");
        }

        public ICommand LanguageCommand
        {
            get { return _languageCommand ?? (_languageCommand = new RelayCommand(param => SetLanguage(param))); }
        }

        public ICommand AboutCommand
        {
            get
            {
                return _aboutCommand ?? (_aboutCommand = new RelayCommand(param =>
                {
                    // The About box is built from the assembly that declares the concrete view
                    // model.
                    var about = new DranoVan.AboutBox.AboutBox(Assembly.GetAssembly(GetType()));
                    about.Owner = Parent as Window;
                    about.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// F1: the help topic named after the program.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                // A string parameter names the topic; without one, the topic is the program's
                // assembly name, so an assembly "Foo" opens the topic "Foo".
                return _helpCommand ?? (_helpCommand = new RelayCommand(param =>
                    HelpProvider.ShowHelpTopic(null, param as string ?? Assembly.GetAssembly(GetType()).GetName().Name)));
            }
        }

        #endregion

        #region Device events

        private void SubscribeRetom(Retom retom)
        {
            if (retom == null)
                return;
            if (retom.Driver != null)
            {
                // Removing before adding keeps a single subscription per device, even when the
                // constructor and the collection handler both subscribe the same device.
                retom.Driver.RetomEvent -= Driver_RetomEvent;
                retom.Driver.RetomEvent += Driver_RetomEvent;
            }
            retom.RetomADCEvent -= Retom_RetomADCEvent;
            retom.RetomADCEvent += Retom_RetomADCEvent;
        }

        private void UnsubscribeRetom(Retom retom)
        {
            if (retom == null)
                return;
            // With no driver, only the ADC event is detached.
            if (retom.Driver != null)
                retom.Driver.RetomEvent -= Driver_RetomEvent;
            retom.RetomADCEvent -= Retom_RetomADCEvent;
        }

        private void Driver_RetomEvent(object sender, RetomEventArgs e)
        {
            // CanUpdateRetomStatus turns off only the status updates; OnRetomEvent still gets
            // every event.
            if (CanUpdateRetomStatus())
            {
                switch (e.Signal)
                {
                    case RetomStatusEnum.Connected:
                    case RetomStatusEnum.Disconnected:
                        // The same rule as in Connect: at least one working device, and all of
                        // them connected.
                        IsConnected = _retomInfo.WorkingRetoms.Count > 0 && _retomInfo.WorkingRetoms.All(r => r.IsConnected);
                        CanPower = IsConnected;
                        break;
                    case RetomStatusEnum.PowerOn:
                    case RetomStatusEnum.PowerOff:
                        RaisePropertyChanged("IsPowerOn");
                        break;
                }
            }
            OnRetomEvent(sender, e);
        }

        private void Retom_RetomADCEvent(object sender, RetomADCEventArgs e)
        {
            // A sender that is not a Retom reaches the hook as null.
            OnOscilloscopeTriggerFire(sender as Retom, e.ComtradeFile);
        }

        private void RetomInfo_InfoChangeEvent(object sender, InfoEventArgs e)
        {
            // Either analog-output flag calls OnAnalogOutputsChanged, and OnInfoChanged follows
            // for every change, so a subclass that overrides both sees such changes twice.
            if (e.InfoChangeType.HasFlag(InfoChangeEventEnum.AnalogOutputsCollectionChange) || e.InfoChangeType.HasFlag(InfoChangeEventEnum.AnalogOutputValueChange))
                OnAnalogOutputsChanged(sender, e);
            OnInfoChanged(sender, e);
        }

        /// <summary>
        /// Whether the driver events update IsConnected and CanPower.
        /// </summary>
        protected virtual bool CanUpdateRetomStatus()
        {
            return true;
        }

        protected virtual void OnRetomEvent(object sender, RetomEventArgs e)
        {
        }

        protected virtual void OnInfoChanged(object sender, InfoEventArgs e)
        {
        }

        protected virtual void OnAnalogOutputsChanged(object sender, InfoEventArgs e)
        {
        }

        /// <summary>
        /// The working devices changed: their events are followed from now on.
        /// </summary>
        protected virtual void OnWorkingRetomCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed devices are detached before added ones are attached; a Reset event carries
            // no items, so nothing is detached for it.
            if (e.OldItems != null)
                foreach (Retom retom in e.OldItems.OfType<Retom>())
                    UnsubscribeRetom(retom);
            if (e.NewItems != null)
                foreach (Retom retom in e.NewItems.OfType<Retom>())
                    SubscribeRetom(retom);
            // IsConnected is recomputed here, so adding a device that is not connected turns it
            // false.
            IsConnected = _retomInfo.WorkingRetoms.Count > 0 && _retomInfo.WorkingRetoms.All(r => r.IsConnected);
        }

        /// <summary>
        /// A device finished an oscillogram; oscill_path is its COMTRADE file.
        /// </summary>
        protected virtual void OnOscilloscopeTriggerFire(Retom sender, string oscill_path)
        {
        }

        /// <summary>
        /// Another program (its UID) took the devices.
        /// </summary>
        protected virtual void OnServerBusy(int programmUID)
        {
        }

        /// <summary>
        /// Another program (its UID) released the devices.
        /// </summary>
        protected virtual void OnServerFree(int programmUID)
        {
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // _retomInfo outlives this view model, so the handlers this class added to it and
                // to its devices are removed here.
                _retomInfo.InfoChangeEvent -= RetomInfo_InfoChangeEvent;
                foreach (Retom retom in _retomInfo.WorkingRetoms)
                    UnsubscribeRetom(retom);
                if (_pool != null)
                {
                    // The device info's Client is cleared only while it still points at this end,
                    // so a client set by other code is left in place.
                    if (_retomInfo.Client == _pool)
                        _retomInfo.Client = null;
                    // Every end made in ConnectToServer is disposed, whether it is a server or the
                    // client.
                    _servers.ForEach(s => s.Dispose());
                    _pool = null;
                }
                // The close is logged after the cleanup, and base.Dispose runs last.
                Logging.LogWriteLine(LanguageResource.GetResource().Loging_CloseApplication);
            }
            base.Dispose(disposing);
        }
    }
}
