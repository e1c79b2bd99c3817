/*
 * Main-window view model for a sequence generator. It keeps a Seq model together with child view
 * models for process parameters, banks, ramping and time assessments. It loads and saves that
 * model as an XML archive whose body is gzip-compressed and base64-encoded, turns banks or
 * recorded results into oscillogram signal structures, programs the working devices and collects
 * their result events. Loading runs LoadArchive, then LoadFromXElement, then LoadFromModel, then
 * LoadSignals. A run starts in Start or Start2 and returns through OnEventsFromRetom and
 * OnStopProcess. RootXElemen is the shared state: whether it holds a "Result" element
 * (IsExistProtocol) decides whether signals, selections and contact traces come from the edited
 * banks or from the recorded results.
 */
#region Using Directives

using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Microsoft.Win32;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using DranoVan.Windows;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using Document = System.Windows.Documents.FlowDocument;
using TransPotokStructure = DiagramsOscilograms.TransPotokStructure;
using Ralvevel.Frameworks.Relay.Xaml.Controls;


#endregion

namespace Sequencer.ViewModel
{
    public class SeqVM : MainWindowViewModel
    {
        #region Fields

        /// <summary>
        /// Device configuration that belongs to the loaded archive. LoadFromModel takes it from the
        /// model's Retom, and OnNewFile copies the current _retomInfo into it. ActiveRetom exposes
        /// it, and error messages read device serial numbers from it.
        /// </summary>
        protected QuaneDor.Info.Info _retomForArchive = null;

        /// <summary>
        /// Gate checked by LoadSignals and both sample loaders. LoadFromModel holds it false while
        /// it rebuilds the child view models, so change cascades cannot draw from half-built banks,
        /// and sets it true just before the first LoadSignals.
        /// </summary>
        protected bool IsEnabledReloadSignals = false;
        /// <summary>
        /// Protocol dialog shown by OnProtocol. protVM_Changed closes it.
        /// </summary>
        private ProtocolControl _prot = null;
        /// <summary>
        /// Protocol view model. It is created on first use and rewired each time OnProtocol runs.
        /// </summary>
        protected ProtocolVM _protVM = null;

        #region Banks

        /// <summary>
        /// Banks whose times and samples drive the oscillogram. LoadSignals sets it to
        /// _bksFromResult when a protocol exists and to Banks.GetMdl otherwise. SetBankTimeAndNames
        /// and LoadInContactsAssesments walk it.
        /// </summary>
        protected Banks _bksForOscil = null;
        /// <summary>
        /// Banks rebuilt from recorded events with Banks.GetMdl.LoadFromEvents. It is null whenever
        /// there is no "Result" element.
        /// </summary>
        protected Banks _bksFromResult = null;
        /// <summary>
        /// Parsed "Result" element. It is handed to the state and time assessment view models and
        /// to the contact-trace loaders, and DeleteResults sets it to null.
        /// </summary>
        protected RetomEvents _eventsFromResult = null;
        /// <summary>
        /// Set when the analog structure is rebuilt. The next LoadAnalogSignals copies it once into
        /// NewColors and clears it, so signal colours reset only after a re-initialisation and not
        /// on every redraw.
        /// </summary>
        protected bool IsNeedResetSignalColors = false;

        #endregion

        #region Signals

        /// <summary>
        /// Created by InitializeAnalogSignalsStructrure with one signal per independent channel of
        /// the first bank. LoadAnalogSignals then refills the samples of the same instance.
        /// </summary>
        protected TransPotokStructure _analogSignalsStructure = null;
        /// <summary>
        /// Input-contact structure last added to RetomSignals. It is kept so that
        /// OnStateAssesmentChanged can remove that exact instance and the input rename handler can
        /// edit signal names in place.
        /// </summary>
        private TransPotokStructure _inContactsStructure = null;
        /// <summary>
        /// Output-contact structure last added to RetomSignals. It is kept for in-place renaming by
        /// ResetBinaryOutputChannelNamesFromRetom.
        /// </summary>
        private TransPotokStructure _outContactsStructure = null;

        #endregion

        /// <summary>
        /// LoadFromXElement clears this while it parses and applies a model. During that time
        /// DeleteResults returns early, so bank-change handlers fired by the load leave the Result
        /// element of the archive being read intact.
        /// </summary>
        private bool _isEnabledDeleteResult = true;

        /// <summary>
        /// Copy of the model taken at the last load, new file or save. IsChangeData compares it
        /// with GetMdl to decide whether OnExit asks to save.
        /// </summary>
        private Seq _modelSave = null;
        /// <summary>
        /// Copy of the model taken when every working device has reported ready in
        /// OnMasterSlaveSyncEvent.
        /// </summary>
        private Seq _modelToRetom = null;


        /// <summary>
        /// Single help window. OnHelp reuses it while it is open, and hlpWnd_Closed sets it back to
        /// null.
        /// </summary>
        private HelpWnd _hlpWnd = null;
        /// <summary>
        /// Ramping dialog opened by OnAddRamping. OnClosedRampingWnd closes it and sets it to null.
        /// </summary>
        private RampingWnd rampWnd = null;

        /// <summary>
        /// Set by HardwareSettings. Only after that does OnInfoChanged treat hardware-related
        /// change types as a reason to propose a new archive.
        /// </summary>
        private bool _isNeedAnalyseHardwareSettingsChange = false;
        /// <summary>
        /// Raised when the hardware configuration or channel phase types change. HardwareSettings
        /// then offers a new file, and OnNewFile resets it.
        /// </summary>
        private bool _isNeedCreatNewArchive = false;

        #endregion

        #region Public commands

        #region Файл

        /// <summary>
        /// Every command property here is assigned once in AssotiateCommands. Each setter raises a
        /// change notification only when a different instance is stored.
        /// </summary>
        public RelayCommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand;
            }
            set
            {
                if (_saveAsCommand != value)
                {
                    _saveAsCommand = value;
                    RaisePropertyChanged("SaveAsCommand");
                }
            }
        }
        private RelayCommand _saveAsCommand = null;

        public RelayCommand ExportCommand
        {
            get
            {
                return _exportCommand;
            }
            set
            {
                if (_exportCommand != value)
                {
                    _exportCommand = value;
                    RaisePropertyChanged("ExportCommand");
                }
            }
        }
        private RelayCommand _exportCommand = null;

        public RelayCommand PrintCommand
        {
            get
            {
                return _printCommand;
            }
            set
            {
                if (_printCommand != value)
                {
                    _printCommand = value;
                    RaisePropertyChanged("PrintCommand");
                }
            }
        }
        private RelayCommand _printCommand = null;

        public RelayCommand PreviewCommand
        {
            get
            {
                return _previewCommand;
            }
            set
            {
                if (_previewCommand != value)
                {
                    _previewCommand = value;
                    RaisePropertyChanged("PreviewCommand");
                }
            }
        }
        private RelayCommand _previewCommand = null;

        public RelayCommand PrintSettingsCommand
        {
            get
            {
                return _printSettingsCommand;
            }
            set
            {
                if (_printSettingsCommand != value)
                {
                    _printSettingsCommand = value;
                    RaisePropertyChanged("PrintSettingsCommand");
                }
            }
        }
        private RelayCommand _printSettingsCommand = null;

        public RelayCommand ExitCommand
        {
            get
            {
                return _exitCommand;
            }
            set
            {
                if (_exitCommand != value)
                {
                    _exitCommand = value;
                    RaisePropertyChanged("ExitCommand");
                }
            }
        }
        private RelayCommand _exitCommand = null;

        #endregion

        /// <summary>
        /// Bound to OnClear, which drops recorded results and redraws from the edited banks.
        /// </summary>
        public RelayCommand ClearCommand
        {
            get
            {
                return _clearCommand;
            }
            set
            {
                if (_clearCommand != value)
                {
                    _clearCommand = value;
                    RaisePropertyChanged("ClearCommand");
                }
            }
        }
        private RelayCommand _clearCommand = null;

        #region Вид

        public RelayCommand ToolBarCommand
        {
            get
            {
                return _toolBarCommand;
            }
            set
            {
                if (_toolBarCommand != value)
                {
                    _toolBarCommand = value;
                    RaisePropertyChanged("ToolBarCommand");
                }
            }
        }
        private RelayCommand _toolBarCommand = null;

        public RelayCommand StatusBarCommand
        {
            get
            {
                return _statusBarCommand;
            }
            set
            {
                if (_statusBarCommand != value)
                {
                    _statusBarCommand = value;
                    RaisePropertyChanged("StatusBarCommand");
                }
            }
        }
        private RelayCommand _statusBarCommand = null;

        public RelayCommand AllBanksCommand
        {
            get
            {
                return _allBanksCommand;
            }
            set
            {
                if (_allBanksCommand != value)
                {
                    _allBanksCommand = value;
                    RaisePropertyChanged("AllBanksCommand");
                }
            }
        }
        private RelayCommand _allBanksCommand = null;

        public RelayCommand VectorDiagrammCommand
        {
            get
            {
                return _vectorDiagrammCommand;
            }
            set
            {
                if (_vectorDiagrammCommand != value)
                {
                    _vectorDiagrammCommand = value;
                    RaisePropertyChanged("VectorDiagrammCommand");
                }
            }
        }
        private RelayCommand _vectorDiagrammCommand = null;

        public RelayCommand ZDiagrammCommand
        {
            get
            {
                return _zDiagrammCommand;
            }
            set
            {
                if (_zDiagrammCommand != value)
                {
                    _zDiagrammCommand = value;
                    RaisePropertyChanged("ZDiagrammCommand");
                }
            }
        }
        private RelayCommand _zDiagrammCommand = null;

        public RelayCommand OscilCommand
        {
            get
            {
                return _oscilCommand;
            }
            set
            {
                if (_oscilCommand != value)
                {
                    _oscilCommand = value;
                    RaisePropertyChanged("OscilCommand");
                }
            }
        }
        private RelayCommand _oscilCommand = null;

        #endregion

        #region Настройки

        public RelayCommand ProcessParametersCommand
        {
            get
            {
                return _processParametersCommand;
            }
            set
            {
                if (_processParametersCommand != value)
                {
                    _processParametersCommand = value;
                    RaisePropertyChanged("ProcessParametersCommand");
                }
            }
        }
        private RelayCommand _processParametersCommand = null;

        #endregion

        #region Отчет

        public RelayCommand ReportCommand
        {
            get
            {
                return _reportCommand;
            }
            set
            {
                if (_reportCommand != value)
                {
                    _reportCommand = value;
                    RaisePropertyChanged("ReportCommand");
                }
            }
        }
        private RelayCommand _reportCommand = null;

        public RelayCommand DescriptionCommand
        {
            get
            {
                return _descriptionCommand;
            }
            set
            {
                if (_descriptionCommand != value)
                {
                    _descriptionCommand = value;
                    RaisePropertyChanged("DescriptionCommand");
                }
            }
        }
        private RelayCommand _descriptionCommand = null;

        public RelayCommand CommentCommand
        {
            get
            {
                return _commentCommand;
            }
            set
            {
                if (_commentCommand != value)
                {
                    _commentCommand = value;
                    RaisePropertyChanged("CommentCommand");
                }
            }
        }
        private RelayCommand _commentCommand = null;

        public RelayCommand SummaryCommand
        {
            get
            {
                return _summaryCommand;
            }
            set
            {
                if (_summaryCommand != value)
                {
                    _summaryCommand = value;
                    RaisePropertyChanged("SummaryCommand");
                }
            }
        }
        private RelayCommand _summaryCommand = null;

        #endregion

        #region Тест

        public RelayCommand PauseCommand
        {
            get
            {
                return _pauseCommand;
            }
            set
            {
                if (_pauseCommand != value)
                {
                    _pauseCommand = value;
                    RaisePropertyChanged("PauseCommand");
                }
            }
        }
        private RelayCommand _pauseCommand = null;

        #endregion

        #region Справка

        public RelayCommand HelpCommand
        {
            get
            {
                return _helpCommand;
            }
            set
            {
                if (_helpCommand != value)
                {
                    _helpCommand = value;
                    RaisePropertyChanged("HelpCommand");
                }
            }
        }
        private RelayCommand _helpCommand = null;

        public RelayCommand AboutCommand
        {
            get
            {
                return _aboutCommand;
            }
            set
            {
                if (_aboutCommand != value)
                {
                    _aboutCommand = value;
                    RaisePropertyChanged("AboutCommand");
                }
            }
        }
        private RelayCommand _aboutCommand = null;

        #endregion

        /// <summary>
        /// Bound to OnAddRamping, which opens the ramping dialog. When that dialog closes, ramping
        /// banks are appended to Banks.
        /// </summary>
        public RelayCommand AddRampingCommand
        {
            get
            {
                return _addRampingCommand;
            }
            set
            {
                if (_addRampingCommand != value)
                {
                    _addRampingCommand = value;
                    RaisePropertyChanged("AddRampingCommand");
                }
            }
        }
        private RelayCommand _addRampingCommand = null;

        #endregion
        #region Base

        /// <summary>
        /// Raised by OnExit when it is invoked without a parameter, so the view can close the
        /// window. The event arguments are null in that case.
        /// </summary>
        public event CancelEventHandler CloseWindowEventHandler;
        /// <summary>
        /// Forwards the close request to subscribers, if any, and does nothing otherwise.
        /// </summary>
        protected void OnCloseWindow(object sender, CancelEventArgs e)
        {
            if (CloseWindowEventHandler != null)
                CloseWindowEventHandler(sender, e);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Parameterless form used for standalone start.
        /// </summary>
        public SeqVM() : this(false) { }

        /// <summary>
        /// WorkPath has to exist before OnNewFile or LoadLastOpenArchive, because both build the
        /// "New" archive path from it. The device-info subscription comes after loading because
        /// LoadFromModel can replace _retomInfo.
        /// </summary>
        public SeqVM(bool isCallFromExternalProgramm)
        {
            // Temporary folder for instance 1. Unlike the InstanceNum setter, this assignment does
            // not create the directory.
            WorkPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Ralvevel", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "1");
            
            // _mdl is still null here, so these three setters only raise change notifications. The
            // values are not stored anywhere.
            Title = "Test1";
            Comment = string.Empty;
            Summary = string.Empty;
            IsNeedRedrawOscil = false;  //не перерисовывать осциллограммы, т.з. на будет оставаться долго "серым"
            // Read straight into the field, so the LastOpenArchiveName setter does not write the
            // same value back to the settings.
            _lastOpenArchiveName = Sequencer.Properties.Settings.Default.LastOpenArchiveName;

            // Assigned to the field, bypassing the InstanceNum setter, so WorkPath stays as set
            // above and no folder is created.
            _instanceNum = 1;
            IsRedrawOscilFromButton = true;
            // The setter also derives CanTestObjectCommand. For false nothing changes, because
            // false is already the default.
            IsCallFromExternalProgramm = isCallFromExternalProgramm;

            // Commands are created before any archive is loaded.
            AssotiateCommands();

            // An external caller gets a fresh in-memory model, and nothing is written to disk.
            // Standalone start restores the last archive, which itself falls back to a new file.
            if (isCallFromExternalProgramm)
                OnNewFile(null);
            else
                LoadLastOpenArchive();

            // Subscribes to whatever _retomInfo the load left in place. LoadFromModel sets
            // _retomInfo to the archive's device info.
            _retomInfo.InfoChangeEvent += new EventHandler<InfoEventArgs>(OnChangedRetomInfo);

            // Runs after loading so that GetTestObjectXml reads the TestObject element of the
            // archive just loaded.
            InitTestObject();
        }

        #endregion
        #region Public & Protected & Private Properties

        /// <summary>
        /// Document last read or written. LoadArchive, SaveArchive and OnEventsFromRetom write the
        /// field directly, so those changes raise no notification.
        /// </summary>
        public XDocument ActiveXDocument
        {
            get
            {
                return _activeXDocument;
            }
            set
            {
                if (_activeXDocument != value)
                {
                    _activeXDocument = value;
                    RaisePropertyChanged("ActiveXDocument");
                }
            }
        }

        protected XDocument _activeXDocument = null;
        /// <summary>
        /// Unpacked root of the archive content. Its "Result" child drives IsExistProtocol and
        /// DeleteResults, its "TestObject" child feeds UpdateTestObject, and GetXElement copies its
        /// Result into saved archives.
        /// </summary>
        public XElement RootXElemen
        {
            get
            {
                return _rootXElemen;
            }
            set
            {
                if (_rootXElemen != value)
                {
                    _rootXElemen = value;
                    RaisePropertyChanged("RootXElemen");
                }
            }
        }
        private XElement _rootXElemen = null;

        #region LastOpenArchiveName

        /// <summary>
        /// The setter persists the path to the application settings and saves them at once.
        /// ArchiveName forwards every non-empty name here.
        /// </summary>
        public string LastOpenArchiveName
        {
            get
            {
                return _lastOpenArchiveName;
            }
            set
            {
                if (_lastOpenArchiveName != value)
                {
                    _lastOpenArchiveName = value;
                    Sequencer.Properties.Settings.Default.LastOpenArchiveName = value;
                    Sequencer.Properties.Settings.Default.Save();
                    RaisePropertyChanged("LastOpenArchiveName");
                }
            }
        }
        protected string _lastOpenArchiveName = string.Empty;
        #endregion

        #region WorkPath
        /// <summary>
        /// Путь для временных файлов программы 
        /// </summary>
        public static string WorkPath { get; set; }
        #endregion

        #region ArchiveExtension

        /// <summary>
        /// Extension used in the open and save dialog filters and in the work-folder path
        /// "New.&lt;ext&gt;".
        /// </summary>
        public string ArchiveExtension
        {
            get
            {
                return _archiveExtension;
            }
            set
            {
                if (_archiveExtension != value)
                {
                    _archiveExtension = value;
                    RaisePropertyChanged("ArchiveExtension");
                }
            }
        }
        private string _archiveExtension = "dseq";

        #endregion

        #region DefaultBanksCount

        /// <summary>
        /// Number of banks in the model OnNewFile creates. The empty-element branch of
        /// LoadFromXElement uses a fixed 3 instead.
        /// </summary>
        public int DefaultBanksCount
        {
            get
            {
                return _defaultBanksCount;
            }
            set
            {
                if (_defaultBanksCount != value)
                {
                    _defaultBanksCount = value;
                    RaisePropertyChanged("DefaultBanksCount");
                }
            }
        }
        private int _defaultBanksCount = 1;

        #endregion

        protected virtual string ProgVersion
        {
            get
            {
                try
                {
                    return Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return string.Empty;
                }
            }
        }

        #region Title

        /// <summary>
        /// Stored in the model. Without a model the getter yields an empty string and the setter
        /// only raises the notification.
        /// </summary>
        public string Title
        {
            get
            {
                return (_mdl != null) ? _mdl.Title : string.Empty;
            }
            set
            {
                if (Title != value)
                {
                    if (_mdl != null)
                        _mdl.Title = value;

                    RaisePropertyChanged("Title");
                }
            }
        }
        #endregion

        #region Comment

        /// <summary>
        /// Stored in the model like Title. OnComment edits it through the CommentsWnd dialog.
        /// </summary>
        public string Comment
        {
            get
            {
                return (_mdl != null) ? _mdl.Comment : string.Empty;
            }
            set
            {
                if (Comment != value)
                {
                    if (_mdl != null)
                        _mdl.Comment = value;

                    RaisePropertyChanged("Comment");
                }
            }
        }

        #endregion

        #region Summary

        /// <summary>
        /// Stored in the model like Title. OnSummary edits it through the CommentsWnd dialog.
        /// </summary>
        public string Summary
        {
            get
            {
                return (_mdl != null) ? _mdl.Summary : string.Empty;
            }
            set
            {
                if (Summary != value)
                {
                    if (_mdl != null)
                        _mdl.Summary = value;

                    RaisePropertyChanged("Summary");
                }
            }
        }

        #endregion

        #region ActiveRetom
        /// <summary>
        /// Read-only view of _retomForArchive, the device configuration of the loaded archive.
        /// </summary>
        public QuaneDor.Info.Info ActiveRetom
        {
            get
            {
                return _retomForArchive;
            }
        }
        #endregion

        #region IsArchiveCompatible

        private bool IsArchiveCompatible
        {
            get
            {
                try
                {
                    string arcVersion = string.Empty;
                    XAttribute vers = RootXElemen.Attribute("version");
                    if (vers == null)
                        return false;

                    arcVersion = vers.Value;

                    string[] prgVerStr = ProgVersion.Split('.');
                    string[] arcVerStr = arcVersion.Split('.');

                    if (prgVerStr.Count() != arcVerStr.Count())
                        return false;

                    // The loop stops before the last part, so only the final component may differ.
                    for (int i = 0; i < prgVerStr.Count() - 1; i++)
                        if (prgVerStr[i] != arcVerStr[i])
                            return false;

                    return true;
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return false;
                }
            }
        }

        #endregion

        #region InstanceNum

        /// <summary>
        /// Each running copy gets its own temporary folder: Documents\Ralvevel\&lt;assembly
        /// name&gt;\&lt;n&gt;. A failure to create the folder is only logged.
        /// </summary>
        [NoMagic]
        public int InstanceNum
        {
            get
            {
                return _instanceNum;
            }
            set
            {
                _instanceNum = value;

                // WorkPath is static, so setting InstanceNum on any instance moves the temporary
                // folder for every SeqVM in the process.
                WorkPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Ralvevel",
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, _instanceNum.ToString());

                try
                {
                    if (!Directory.Exists(WorkPath))
                        Directory.CreateDirectory(WorkPath);
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                }
            }
        }
        /// <summary>
        /// ProgTitle appends a copy marker when this is above 1.
        /// </summary>
        protected int _instanceNum;

        #endregion

        #region IsCallFromExternalProgramm

        private bool _canTestObjectCommand = true;
        /// <summary>
        /// Команда объекта испытаний доступна только при самостоятельном запуске
        /// </summary>
        public bool CanTestObjectCommand
        {
            get { return _canTestObjectCommand; }
            set
            {
                if (_canTestObjectCommand != value)
                {
                    _canTestObjectCommand = value;
                    RaisePropertyChanged("CanTestObjectCommand");
                }
            }
        }

        /// <summary>
        /// The value decides more than this property: CanTestObjectCommand is its inverse,
        /// GetXElement adds the test object only when it is false, and OnExit and OnStopProcess ask
        /// about saving only when it is false.
        /// </summary>
        public bool IsCallFromExternalProgramm
        {
            get
            {
                return _isCallFromExternalProgramm;
            }
            set
            {
                if (_isCallFromExternalProgramm != value)
                {
                    _isCallFromExternalProgramm = value;

                    CanTestObjectCommand = !_isCallFromExternalProgramm;

                    RaisePropertyChanged("IsCallFromExternalProgramm");
                }
            }
        }
        private bool _isCallFromExternalProgramm;

        #endregion

        #region IsExistProtocol

        /// <summary>
        /// True only when RootXElemen has a "Result" child with content. LoadSignals,
        /// GetSelectedBankTimes and the contact-trace loaders switch between result banks and
        /// edited banks on this value.
        /// </summary>
        public bool IsExistProtocol
        {
            get
            {
                try
                {
                    if (RootXElemen == null)
                        return false;

                    XElement xr = RootXElemen.Element("Result");
                    return ((xr != null) && (xr.HasElements));
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return false;
                }
            }
        }
        #endregion

        #region IsEnabledButton

        #region IsAdvancedSeqMode

        /// <summary>
        /// Stored in the model; the getter yields false without a model. The setter writes to _mdl,
        /// so a model must be loaded whenever the value actually changes.
        /// </summary>
        public bool IsAdvancedSeqMode
        {
            get
            {
                return (_mdl != null) ? _mdl.IsAdvancedMode : false;
            }
            set
            {
                if (IsAdvancedSeqMode != value)
                {
                    _mdl.IsAdvancedMode = value;
                    RaisePropertyChanged("IsAdvancedSeqMode");
                    RaisePropertyChanged("IsAdvancedSeqMode");
                }
            }
        }
        #endregion

        #region IsEnabled SelectSwitchBankIndex

        /// <summary>
        /// LoadFromModel and OnChangedRetomInfo set this true only when every working device's
        /// RetomConfig allows the feature. LoadFromModel lets advanced mode stay on only while it
        /// is true.
        /// </summary>
        public bool IsEnabledSelectSwitchBankIndex
        {
            get
            {
                return _isEnabledSelectSwitchBankIndex;
            }
            set
            {
                if (_isEnabledSelectSwitchBankIndex != value)
                {
                    _isEnabledSelectSwitchBankIndex = value;
                    RaisePropertyChanged("IsEnabledSelectSwitchBankIndex");
                    RaisePropertyChanged("IsEnabledSelectSwitchBankIndex");
                }
            }
        }

        private bool _isEnabledSelectSwitchBankIndex = false;
        #endregion

        #region IsEnabled SelectSwitchBankIndex

        /// <summary>
        /// Compares the snapshot from the last load or save with GetMdl using Seq's != operator.
        /// GetMdl first copies the child view models' state into the model, so unsaved UI edits are
        /// included.
        /// </summary>
        protected bool IsChangeData
        {
            get
            {
                return _modelSave !=GetMdl;
            }
        }
        #endregion

        /// <summary>
        /// Kept in the model, and true when there is no model. While true, edits only mark the
        /// oscillogram as stale and redrawing waits for OscilCommand. Setting it to false reloads
        /// at once through LoadSignalsWithAnalysing. With no model the setter does nothing.
        /// </summary>
        public bool IsRedrawOscilFromButton
        {
            get
            {
                return (_mdl != null) ? _mdl.IsRedrawOscilFromButton : true;
            }
            set
            {
                if (IsRedrawOscilFromButton != value)
                {
                    if (_mdl == null)
                        return;

                    _mdl.IsRedrawOscilFromButton = value;
                    RaisePropertyChanged("IsRedrawOscilFromButton");
                    if (value == false)
                        LoadSignalsWithAnalysing();

                    RaisePropertyChanged("IsRedrawOscilFromButton");
                }
            }
        }
        #endregion

        #region ColorOfOscil

        /// <summary>
        /// Overlay colour for the oscillogram: white at alpha 190, a greying veil, while a redraw
        /// is pending, and fully transparent white otherwise.
        /// </summary>
        public System.Windows.Media.Color ColorOfOscil
        {
            get
            {
                if (_isNeedRedrawOscil)
                    return System.Windows.Media.Color.FromArgb(190, 255, 255, 255);
                else
                    return System.Windows.Media.Color.FromArgb(0, 255, 255, 255);
            }
        }
        #endregion

        #region IsNeedRedrawOscil

        /// <summary>
        /// Clearing this flag runs LoadSignals. The field is updated first, so when LoadSignals
        /// sets the property to false again at its end, the setter sees no change and does not
        /// recurse.
        /// </summary>
        public bool IsNeedRedrawOscil
        {
            get
            {
                return _isNeedRedrawOscil;
            }
            set
            {
                if (_isNeedRedrawOscil != value)
                {
                    _isNeedRedrawOscil = value;

                    if (_isNeedRedrawOscil == false)
                        LoadSignals();

                    RaisePropertyChanged("ColorOfOscil");
                    RaisePropertyChanged("IsNeedRedrawOscil");
                }
            }
        }
        private bool _isNeedRedrawOscil = false;
        #endregion

        #region RetomSignals

        /// <summary>
        /// Signal structures bound to the oscillogram. Handlers that edit them in place assign null
        /// and then the same list again, because the setter notifies only when the reference
        /// changes.
        /// </summary>
        public List<TransPotokStructure> RetomSignals
        {
            get
            {
                return _retomSignals;
            }
            set
            {
                if (_retomSignals != value)
                {
                    _retomSignals = value;
                    RaisePropertyChanged("RetomSignals");
                }
            }
        }
        private List<TransPotokStructure> _retomSignals = null;
        #endregion

        #region IsSplashAllSignals

        public bool IsSplashAllSignals
        {
            get
            {
                return _isSplashAllSignals;
            }
            set
            {
                if (_isSplashAllSignals != value)
                {
                    _isSplashAllSignals = value;
                    RaisePropertyChanged("IsSplashAllSignals");
                }
            }
        }

        private bool _isSplashAllSignals = false;

        #endregion

        #region AllSignals

        public List<TransPotokStructure> AllSignals
        {
            get
            {
                return _allSignals;
            }
            set
            {
                if (_allSignals != value)
                {
                    _allSignals = value;
                    RaisePropertyChanged("AllSignals");
                }
            }
        }

        private List<TransPotokStructure> _allSignals = null;

        #endregion

        #region SelectedBankTimes

        /// <summary>
        /// Flat list of [start, end] pairs on the oscillogram time axis, one pair per highlighted
        /// bank run. {0, 0} means nothing is highlighted.
        /// </summary>
        public List<double> SelectedBankTimes
        {
            get
            {
                return _selectedBankTimes;
            }
            set
            {
                if (_selectedBankTimes != value)
                {
                    _selectedBankTimes = value;
                    RaisePropertyChanged("SelectedBankTimes");
                }
            }
        }
        private List<double> _selectedBankTimes = null;
        #endregion

        #region BankTimeAndNames

        /// <summary>
        /// Start offset and name of each bank in _bksForOscil, built by SetBankTimeAndNames.
        /// </summary>
        public List<Tuple<double, string>> BankTimeAndNames
        {
            get
            {
                return _bankTimeAndNames;
            }
            set
            {
                if (_bankTimeAndNames != value)
                {
                    _bankTimeAndNames = value;
                    RaisePropertyChanged("BankTimeAndNames");
                }
            }
        }
        private List<Tuple<double, string>> _bankTimeAndNames = null;
        #endregion

        #region Mdl

        /// <summary>
        /// The setter only swaps the reference and does not rebuild the child view models.
        /// LoadFromModel assigns _mdl directly.
        /// </summary>
        public Seq Mdl
        {
            get
            {
                return _mdl;
            }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        private Seq _mdl = null;

        /// <summary>
        /// Copies the state of each existing child view model into _mdl before returning it, so the
        /// returned model reflects current UI edits. Each call mutates _mdl. Saving, change
        /// detection and device programming all go through here.
        /// </summary>
        public Seq GetMdl
        {
            get
            {
                if (ProcessParameters != null)
                    _mdl.ProcParams = ProcessParameters.GetMdl;

                if (Banks != null)
                    _mdl.Banks = Banks.GetMdl;

                if (Ramping != null)
                    _mdl.Ramping = Ramping.GetMdl;

                if (TimeAssessments != null)
                    _mdl.TimeAssessts = TimeAssessments.GetMdl;

                return _mdl;
            }
        }

        /// <summary>
        /// Model sent to the devices by Start and Start2. The base version returns GetMdl, and
        /// derived classes can substitute another model.
        /// </summary>
        public virtual Seq GetMdlForRetom
        {
            get
            {
                return GetMdl;
            }
        }
        #endregion

        #region ArchiveName

        /// <summary>
        /// A non-empty name is also persisted as the last opened archive, and ProgTitle is
        /// notified. SaveArchive with setStatusBar false writes the field directly and skips all of
        /// this.
        /// </summary>
        public string ArchiveName
        {
            get
            {
                return _archiveName;
            }
            set
            {
                if (_archiveName != value)
                {
                    _archiveName = value;
                    if (!string.IsNullOrEmpty(value))
                        LastOpenArchiveName = value;
                    RaisePropertyChanged("ProgTitle");
                    RaisePropertyChanged("ArchiveName");
                }
            }
        }
        private string _archiveName = null;

        #endregion

        #region ProgTitle

        /// <summary>
        /// Empty until Parent is set. Example: InstanceNum 2 and ArchiveName "D:\a.dseq" give
        /// "Генератор последовательностей.(Копия:2) D:\a.dseq".
        /// </summary>
        public string ProgTitle
        {
            get
            {
                if (Parent == null)
                    return string.Empty;

                string retVal = "Генератор последовательностей.";

                if (InstanceNum > 1)
                    retVal += "(Копия:" + InstanceNum.ToString() + ")";

                retVal += " " + ArchiveName;

                return retVal;
            }
        }
        #endregion

        #region IsBankCopied

        /// <summary>
        /// True while Banks holds a copied bank. Banks must already be loaded.
        /// </summary>
        public bool IsBankCopied
        {
            get
            {
                return Banks.CopiedBank != null;
            }
        }
        #endregion

        #region Banks

        /// <summary>
        /// Main bank list view model. LoadBanksFromModel replaces the field directly and wires its
        /// events to this class.
        /// </summary>
        public BanksVM Banks
        {
            get
            {
                return _banks;
            }
            set
            {
                if (_banks != value)
                {
                    _banks = value;
                    RaisePropertyChanged("Banks");
                    RaisePropertyChanged("Banks");
                }
            }
        }
        private BanksVM _banks = null;

        #endregion

        #region ProcessParameters

        /// <summary>
        /// Process parameters view model. LoadBanksFromModel reads it, so it must be loaded first,
        /// and its Changed event pushes the values into Banks.
        /// </summary>
        public ProcessParametersVM ProcessParameters
        {
            get
            {
                return _processParameters;
            }
            set
            {
                if (_processParameters != value)
                {
                    _processParameters = value;
                    RaisePropertyChanged("ProcessParameters");
                    RaisePropertyChanged("ProcessParameters");
                }
            }
        }
        private ProcessParametersVM _processParameters = null;

        #endregion

        #region Ramping

        /// <summary>
        /// Ramping view model. LoadRampingFromModel reuses an existing instance, and OnAddRamping
        /// creates one when it is missing.
        /// </summary>
        public RampingVM Ramping
        {
            get
            {
                return _ramping;
            }
            set
            {
                if (_ramping != value)
                {
                    _ramping = value;
                    RaisePropertyChanged("Ramping");
                    RaisePropertyChanged("Ramping");
                }
            }
        }
        private RampingVM _ramping = null;

        #endregion

        #region TimeAssessments

        /// <summary>
        /// Time assessment view model. It is rebuilt on each model load with the current result
        /// events.
        /// </summary>
        public TimeAssessmentsVM TimeAssessments
        {
            get
            {
                return _timeAssessments;
            }
            set
            {
                if (_timeAssessments != value)
                {
                    _timeAssessments = value;
                    RaisePropertyChanged("TimeAssessments");
                    RaisePropertyChanged("TimeAssessments");
                }
            }
        }
        private TimeAssessmentsVM _timeAssessments = null;

        #endregion

        #region Protocol

        public ProtocolBase Protocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                if (_protocol != value)
                {
                    _protocol = value;
                    RaisePropertyChanged("Protocol");
                }
            }
        }
        private ProtocolBase _protocol = null;

        #endregion

        #endregion

        #region Public & Protected & Private Methods

        #region GetSelectedBankTimes

        /// <summary>
        /// Returns start/end pairs for the selected banks, with times accumulated over consecutive
        /// banks. It returns {0, 0} when there is no enabled selected bank.
        /// </summary>
        private List<double> GetSelectedBankTimes()
        {
            if ((Banks == null) || (Banks.SelectedBank == null) || !Banks.SelectedBank.IsEnabled)
                return new List<double>() { 0, 0 };

            double curBankTime = 0;
            List<double> lstDbl = new List<double>();
            List<int> lstSelectedIndexes = null;

            // The result branch walks the executed result banks and matches them by bk.Index, so a
            // selected bank that ran twice yields two pairs. Example: result banks with indexes 0,
            // 1, 0, times 2, 3, 4, and bank 0 selected give [0, 2, 5, 9].
            if (IsExistProtocol)
            {
                // A protocol without rebuilt result banks yields no highlight.
                if (_bksFromResult == null)
                    return new List<double>() { 0, 0 };

                lstSelectedIndexes = Banks.BanksList.Where(bk => bk.IsSelected).Select(bk2 => bk2.Index).ToList();

                foreach (Bank bk in _bksFromResult.BanksList)
                {
                    if (lstSelectedIndexes.Contains(bk.Index))
                    {
                        lstDbl.Add(curBankTime);
                        lstDbl.Add(curBankTime + bk.Time);
                    }
                    curBankTime += bk.Time;
                }

                return lstDbl;
            }

            // The edited-bank branch accumulates time only over enabled banks, so disabled banks
            // take no space on the axis. Example: enabled banks with times 1, 2, 3 and the second
            // selected give [1, 3].
            var selectedBanks = Banks.BanksList.Where(bk => bk.IsSelected);
            var enabledBanks = Banks.BanksList.Where(bk => bk.IsEnabled);

            if (selectedBanks.Count() < 1)
                return new List<double>() { 0, 0 };

            foreach (BankVM bk in enabledBanks)
            {
                if (selectedBanks.Contains(bk))
                {
                    lstDbl.Add(curBankTime);
                    lstDbl.Add(curBankTime + bk.Time);
                }
                curBankTime += bk.Time;
            }

            return lstDbl;
        }
        #endregion

        #region OnChangedProcessParams

        /// <summary>
        /// Pushes the edited process parameters into every bank each time the parameters view model
        /// raises Changed.
        /// </summary>
        private void OnChangedProcessParams(object sender, EventArgs e)
        {
            Banks.SetProcessParams(ProcessParameters);
        }

        #endregion

        #region OnComtradeFilesChanged

        /// <summary>
        /// A change of COMTRADE files is handled like any other bank edit. The method is virtual,
        /// so derived classes may treat it differently.
        /// </summary>
        protected virtual void OnComtradeFilesChanged(object sender, EventArgs e)
        {
            OnBankChanged(sender, e);
        }

        #endregion

        /// <summary>
        /// Selection only moves the highlight; the signals are not reloaded.
        /// </summary>
        private void OnNewBankSelected(object sender, EventArgs e)
        {
            SelectedBankTimes = GetSelectedBankTimes();
        }

        /// <summary>
        /// Any bank edit deletes the recorded results first, so the oscillogram switches back to
        /// the edited banks. It then redraws or marks the oscillogram stale, depending on the
        /// redraw mode.
        /// </summary>
        protected virtual void OnBankChanged(object sender, EventArgs e)
        {
            DeleteResults();
            LoadSignalsWithAnalysing();
        }

        #region OnBankNameChanged

        /// <summary>
        /// A rename changes only the bank labels on the time axis, so only those are rebuilt.
        /// </summary>
        public void OnBankNameChanged(object sender, EventArgs e)
        {
            SetBankTimeAndNames();
        }
        #endregion

        #region OnStateAssesmentChanged

        /// <summary>
        /// Replaces the input-contact structure inside the current list. The old instance is
        /// removed, assessment overlays and result traces are rebuilt, and the new one is re-added.
        /// Assigning null and then the list again forces a notification for the same list instance.
        /// </summary>
        public void OnStateAssesmentChanged(object sender, EventArgs e)
        {
            List<TransPotokStructure> allSignals = RetomSignals;
            allSignals.Remove(_inContactsStructure);
            TransPotokStructure inContactsAssesments = LoadInContactsAssesments();
            if ((_inContactsStructure = LoadInContactsFromResult(inContactsAssesments)) != null)
            {
                allSignals.Add(_inContactsStructure);
            }

            RetomSignals = null;
            RetomSignals = allSignals;
        }
        #endregion

        #region UpdateStateAssessmentsResults

        /// <summary>
        /// Gives each bank's state assessment the current result events. A null value clears the
        /// results they show.
        /// </summary>
        private void UpdateStateAssessmentsResults()
        {
            if ((Banks == null) || (Banks.BanksList == null) || (Banks.BanksList.Count < 1))
                return;

            foreach (BankVM bk in Banks.BanksList)
            {
                if (bk.StateAssessment != null)
                    bk.StateAssessment.EventsFromResult = _eventsFromResult;
            }
        }
        #endregion

        #region UpdateTimeAssessmentsResults

        /// <summary>
        /// Gives the time assessment view model the current result events, or null after results
        /// are deleted.
        /// </summary>
        private void UpdateTimeAssessmentsResults()
        {
            if (_timeAssessments != null)
                _timeAssessments.EventsFromResult = _eventsFromResult;
        }
        #endregion

        #region AssotiateCommands
        /// <summary>
        /// Creates each command and binds it to its handler. The setters raise notifications, so
        /// bindings made before this call receive the instances.
        /// </summary>
        private void AssotiateCommands()
        {
            #region File

            SaveAsCommand = new RelayCommand(OnSaveAs);

            ExportCommand = new RelayCommand(OnExport);

            PrintCommand = new RelayCommand(OnPrint);

            PreviewCommand = new RelayCommand(OnPreview);

            PrintSettingsCommand = new RelayCommand(OnPrintSettings);

            ExitCommand = new RelayCommand(OnExit);

            #endregion

            ClearCommand = new RelayCommand(OnClear);

            #region Вид

            ToolBarCommand = new RelayCommand(OnToolBar);

            StatusBarCommand = new RelayCommand(OnStatusBar);

            AllBanksCommand = new RelayCommand(OnAllBanks);

            VectorDiagrammCommand = new RelayCommand(OnVectorDiagramm);

            ZDiagrammCommand = new RelayCommand(OnZDiagramm);

            OscilCommand = new RelayCommand(OnOscilogramm);

            #endregion

            #region Отчет

            ReportCommand = new RelayCommand(OnProtocol);

            DescriptionCommand = new RelayCommand(OnDescription);

            CommentCommand = new RelayCommand(OnComment);

            SummaryCommand = new RelayCommand(OnSummary);

            #endregion

            #region Тест

            PauseCommand = new RelayCommand(OnPause);

            #endregion

            #region Справка

            HelpCommand = new RelayCommand(OnHelp);

            AboutCommand = new RelayCommand(OnAbout);

            #endregion

            AddRampingCommand = new RelayCommand(OnAddRamping);

        }
        #endregion

        #region IsCommandLineContainsRetomType

        /// <summary>
        /// True when any command-line argument, including the executable path in the first slot,
        /// starts with "RetomType".
        /// </summary>
        private bool IsCommandLineContainsRetomType
        {
            get
            {
                foreach (string str in Environment.GetCommandLineArgs())
                {
                    if (str.StartsWith("RetomType"))
                        return true;
                }

                return false;
            }
        }

        #endregion
        #region CanHardwareSettings

        /// <summary>
        /// Hardware settings are unavailable when the device type comes from the command line.
        /// Otherwise they follow the base CanStart.
        /// </summary>
        protected override bool CanHardwareSettings
        {
            get
            {
                return !IsCommandLineContainsRetomType && CanStart ;
            }
        }
        #endregion
        #region InitializeAnalogSignalsStructrure

        /// <summary>
        /// Maps a device analog output to a signal. Any source type other than current is drawn as
        /// voltage. Phase colours: A yellow, B green, C red, N gray, anything else chocolate.
        /// </summary>
        protected virtual void InitializeAnalogSignal(AnalogOutputInfo info, ref TransPotokStructure.Signal sg)
        {
            sg.Name = info.Name;
            switch (info.SourceType)
            {
                case SourceTypeEnum.Current:
                    sg.iutype = TransPotokStructure.Signal.IUtype.Current;
                    break;
                case SourceTypeEnum.Voltage:
                    sg.iutype = TransPotokStructure.Signal.IUtype.Voltage;
                    break;
                default:
                    sg.iutype = TransPotokStructure.Signal.IUtype.Voltage;
                    break;
            }

            switch (info.ChanelType)
            {
                case AnalogChanelIDEnum.A:
                    sg.color = System.Drawing.Color.Yellow;
                    break;
                case AnalogChanelIDEnum.B:
                    sg.color = System.Drawing.Color.Green;
                    break;
                case AnalogChanelIDEnum.C:
                    sg.color = System.Drawing.Color.Red;
                    break;
                case AnalogChanelIDEnum.N:
                    sg.color = System.Drawing.Color.Gray;
                    break;
                default:
                    sg.color = System.Drawing.Color.Chocolate;
                    break;
            }
        }

        /// <summary>
        /// Same mapping for a bank channel view model, with integer Phase values 0 to 3 standing
        /// for A, B, C and N.
        /// </summary>
        protected virtual void InitializeAnalogSignal(AnalogChannelVM ch, ref TransPotokStructure.Signal sg)
        {
            sg.Name = ch.Name;
            switch (ch.Type)
            {
                case (int)emAnalogChannelSourceType.Current:
                    sg.iutype = TransPotokStructure.Signal.IUtype.Current;
                    break;
                case (int)emAnalogChannelSourceType.Voltage:
                    sg.iutype = TransPotokStructure.Signal.IUtype.Voltage;
                    break;
                default:
                    sg.iutype = TransPotokStructure.Signal.IUtype.Voltage;
                    break;
            }

            switch (ch.Phase)
            {
                case 0:
                    sg.color = System.Drawing.Color.Yellow;
                    break;
                case 1:
                    sg.color = System.Drawing.Color.Green;
                    break;
                case 2:
                    sg.color = System.Drawing.Color.Red;
                    break;
                case 3:
                    sg.color = System.Drawing.Color.Gray;
                    break;
                default:
                    sg.color = System.Drawing.Color.Chocolate;
                    break;
            }
        }

        /// <summary>
        /// Builds the analog structure from the first bank's independent channels and keeps each
        /// channel's Index. With no banks the exception is logged and the method returns false. It
        /// also marks the colours for reset on the next fill.
        /// </summary>
        protected virtual bool InitializeAnalogSignalsStructrure()
        {
            try
            {
                IsNeedResetSignalColors = true;
                _analogSignalsStructure = new TransPotokStructure();
                _analogSignalsStructure.PotokName = "Аналоговые сигналы";
                _analogSignalsStructure.Ptype = DiagramsOscilograms.Potok.StructurePotok.PotokType.Analog;
                _analogSignalsStructure.SignalsList = new List<TransPotokStructure.Signal>();

                #region Create signals for analogs
                
                foreach (AnalogChannelVM ach in Banks.BanksList[0].AnalogValues.IndependentValues.Channels)
                {
                    TransPotokStructure.Signal sg = new TransPotokStructure.Signal();
                    sg.Index = ach.Index;
                    InitializeAnalogSignal(ach, ref sg);

                    _analogSignalsStructure.SignalsList.Add(sg);
                }
                #endregion

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        #endregion
        #region LoadAnalogSignals

        /// <summary>
        /// Fills the existing analog structure with samples from bks. 11237.73 is passed to
        /// GetAnalogSamples exactly as written. Returns true when the structure has at least one
        /// signal.
        /// </summary>
        protected virtual bool LoadAnalogSignals(Banks bks)
        {
            try
            {
                if (!IsEnabledReloadSignals)
                    return false;

                if (bks == null)
                    return false;

                List<List<PointF>> lstVals = bks.GetAnalogSamples(11237.73);

                #region Fill signals  for analogs

                int idx;
                
                foreach (AnalogChannelVM ach in Banks.BanksList[0].AnalogValues.IndependentValues.Channels)
                {
                    // Sample list, channel and signal are matched by position in the first bank's
                    // channel list. If there are fewer sample lists than channels, the exception
                    // is caught and the method returns false.
                    idx = Banks.BanksList[0].AnalogValues.IndependentValues.Channels.IndexOf(ach);
                    if (idx >= _analogSignalsStructure.SignalsList.Count)
                        break;

                    _analogSignalsStructure.SignalsList[idx].mas = new ObservableCollection<PointF>(lstVals[idx]);
                }

                #endregion

                // NewColors is true only on the first fill after
                // InitializeAnalogSignalsStructrure.
                _analogSignalsStructure.NewColors = IsNeedResetSignalColors;
                IsNeedResetSignalColors = false;
                return _analogSignalsStructure.SignalsList.Count >= 1;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Virtual hook for binary samples. It returns null while reloading is disabled, an empty
        /// input structure when bks is null (which LoadSignals still adds), and null when the
        /// signal list stays empty.
        /// </summary>
        protected virtual TransPotokStructure LoadBinarySignals(Banks bks)
        {
            try
            {
                if (!IsEnabledReloadSignals)
                    return null;

                TransPotokStructure inputStructure = new TransPotokStructure();
                inputStructure.PotokName = "Входные контакты";
                inputStructure.Ptype = DiagramsOscilograms.Potok.StructurePotok.PotokType.Binary;
                inputStructure.SignalsList = new List<TransPotokStructure.Signal>();

                if (bks == null)
                    return inputStructure;

                bks.GetBinarySamples();

                return (inputStructure.SignalsList.Count < 1) ? null : inputStructure;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }

        /// <summary>
        /// Builds one green signal per virtual input, carrying assessment ranges but no samples.
        /// For each bank run whose state assessment selects contacts, the ignore windows at the
        /// start and stop of the run go into OffsetDiapazoneOfContact. For contacts with Type above
        /// 0, the span between the windows goes into StatusDiapazoneOfContact. Example: run at 2
        /// with Time 5, ignore start 0.5 and ignore stop 1 give offsets [2, 2.5] and [6, 7] and
        /// status [2.5, 6].
        /// </summary>
        private TransPotokStructure LoadInContactsAssesments()
        {
            try
            {
                // Returns null unless there are enabled banks, oscillogram banks, a model, and at
                // least one virtual input.
                if ((Banks == null) || (Banks.BanksList == null) || (Banks.EnabledBankIndexes.Count < 1) || (_bksForOscil == null) || (_mdl == null)
                    || (_mdl.Retom == null) || (_mdl.Retom.VirtualDigitalInputs == null) || (_mdl.Retom.VirtualDigitalInputs.Count < 1))
                    return null;
                
                TransPotokStructure inputStructure = new TransPotokStructure();
                inputStructure.PotokName = "Входные контакты";
                inputStructure.Ptype = DiagramsOscilograms.Potok.StructurePotok.PotokType.Binary;
                inputStructure.SignalsList = new List<TransPotokStructure.Signal>();

                #region Create signals

                for (int ind = 0; ind < _mdl.Retom.VirtualDigitalInputs.Count; ind++)
                {
                    TransPotokStructure.Signal sg = new TransPotokStructure.Signal();
                    sg.Index = ind;
                    sg.Name = _mdl.Retom.VirtualDigitalInputs[ind].Name;
                    sg.color = System.Drawing.Color.Green;
                    sg.OffsetDiapazoneOfContact = new List<double>();
                    sg.StatusDiapazoneOfContact = new List<double>();
                    inputStructure.SignalsList.Add(sg);
                }

                #endregion

                #region Fill signals

                double curBankTime = 0;
                BankVM bankVM;
                StateAssessmentVM stAssessm;
                TransPotokStructure.Signal sg2;
                foreach (Bank bk in _bksForOscil.BanksList)
                {
                    // Each oscillogram bank is matched to its view model through bk.Index.
                    if (bk.Index > Banks.BanksList.Count)
                        continue;

                    bankVM = Banks.BanksList[bk.Index];
                    if (bankVM.StateAssessment == null)
                    {
                        curBankTime += bk.Time;
                        continue;
                    }

                    stAssessm = bankVM.StateAssessment;
                    // Banks with no selected contacts, or with both ignore windows below 1e-8, add
                    // no overlay but still advance the time.
                    if ((stAssessm.SelectedInContacts == null) || (stAssessm.SelectedInContacts.Count < 1) || ((stAssessm.IgnoreTimeFromStart < 0.00000001) && (stAssessm.IgnoreTimeFromStop < 0.00000001)))
                    {
                        curBankTime += bk.Time;
                        continue;
                    }

                    foreach (InContactVM ic in bankVM.StateAssessment.SelectedInContacts)
                    {
                        // A contact index beyond the number of virtual inputs stops the scan for
                        // this bank.
                        if (ic.Index >= inputStructure.SignalsList.Count)
                            break;

                        sg2 = inputStructure.SignalsList[ic.Index];
                        sg2.OffsetDiapazoneOfContact.Add(curBankTime);
                        sg2.OffsetDiapazoneOfContact.Add(curBankTime + stAssessm.IgnoreTimeFromStart);
                        if (ic.Type > 0)
                        {
                            sg2.StatusDiapazoneOfContact.Add(curBankTime + stAssessm.IgnoreTimeFromStart);
                            sg2.StatusDiapazoneOfContact.Add(curBankTime + bk.Time - stAssessm.IgnoreTimeFromStop);
                        }
                        sg2.OffsetDiapazoneOfContact.Add(curBankTime + bk.Time - stAssessm.IgnoreTimeFromStop);
                        sg2.OffsetDiapazoneOfContact.Add(curBankTime + bk.Time);
                    }
                    curBankTime += bk.Time;
                }

                #endregion

                return (inputStructure.SignalsList.Count < 1) ? null : inputStructure;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }

        /// <summary>
        /// Turns recorded input events into point traces. It merges them into the assessment
        /// structure when one is given, matching signals by Index, and creates any signals that are
        /// missing. Without a protocol or event data it returns null, so the assessment overlays
        /// reach the oscillogram only together with recorded results.
        /// </summary>
        private TransPotokStructure LoadInContactsFromResult(TransPotokStructure inContacts)
        {
            try
            {
                if (!IsExistProtocol)
                    return null;

                ContactsStatesToPoints cstp = new ContactsStatesToPoints();
                if (cstp == null) return null;

                cstp.LoadFromEvents(_mdl.Retom, _eventsFromResult, 0);

                if(!cstp.IsExistData)
                    return null;

                TransPotokStructure inputStructure;
                if (inContacts != null)
                {
                    inputStructure = inContacts;
                }
                else
                {
                    inputStructure = new TransPotokStructure();
                    inputStructure.PotokName = "Входные контакты";
                    inputStructure.Ptype = DiagramsOscilograms.Potok.StructurePotok.PotokType.Binary;
                    inputStructure.SignalsList = new List<TransPotokStructure.Signal>();
                }

                // Only inputs for which the converter produced a state list get a trace.
                for (int i = 0; i < _mdl.Retom.VirtualDigitalInputs.Count; i++)
                {
                    if (i >= cstp.ContStates.Count)
                        break;

                    List<TransPotokStructure.Signal> curSignals = inputStructure.SignalsList.Where(s => s.Index == i).ToList();
                    TransPotokStructure.Signal sg = (curSignals.Count > 0) ? curSignals[0] : null;
                    if (sg == null)
                    {
                        sg = new TransPotokStructure.Signal();
                        sg.Index = i;
                        sg.Name = _mdl.Retom.VirtualDigitalInputs[i].Name;
                        sg.color = System.Drawing.Color.Green;

                        inputStructure.SignalsList.Add(sg);
                    }

                    sg.mas = new ObservableCollection<PointF>(cstp.ContStates[i]);
                }

                return (inputStructure.SignalsList.Count < 1) ? null : inputStructure;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }

        /// <summary>
        /// Builds a brown signal for every virtual output. Outputs beyond the converter's state
        /// lists are added without samples. Returns null when there is no protocol or no event
        /// data.
        /// </summary>
        private TransPotokStructure LoadOutContactsFromResult()
        {
            if (!IsExistProtocol)
                return null;

            ContactsStatesToPoints cstp = new ContactsStatesToPoints();
            if (cstp == null) return null;

            cstp.LoadFromEvents(_mdl.Retom, _eventsFromResult, 1);

            if (!cstp.IsExistData)
                return null;

            TransPotokStructure outputStructure = new TransPotokStructure();
            outputStructure.PotokName = "Выходные контакты";
            outputStructure.Ptype = DiagramsOscilograms.Potok.StructurePotok.PotokType.Binary;
            outputStructure.SignalsList = new List<TransPotokStructure.Signal>();

            for (int i = 0; i < _mdl.Retom.VirtualDigitalOutputs.Count; i++)
            {
                TransPotokStructure.Signal sg = new TransPotokStructure.Signal();
                sg.Index = i;
                sg.Name = _mdl.Retom.VirtualDigitalOutputs[i].Name;
                sg.color = System.Drawing.Color.Brown;

                if (i < cstp.ContStates.Count)
                {
                    sg.mas = new ObservableCollection<PointF>(cstp.ContStates[i]);
                }

                outputStructure.SignalsList.Add(sg);
            }

            return (outputStructure.SignalsList.Count < 1) ? null : outputStructure;
        }

        #region LoadSignalsWithAnalysing
        /// <summary>
        /// In button mode it only marks the oscillogram stale, which greys it through ColorOfOscil.
        /// Otherwise it reloads at once and recomputes the highlight.
        /// </summary>
        protected void LoadSignalsWithAnalysing()
        {
            if (IsRedrawOscilFromButton)
                IsNeedRedrawOscil = true;
            else
            {
                LoadSignals();
                SelectedBankTimes = GetSelectedBankTimes();
            }
        }
        #endregion
        #region SetBankTimeAndNames

        /// <summary>
        /// Records the cumulative start of each bank. Example: banks (A, 2) and (B, 3) give (0, A)
        /// and (2, B).
        /// </summary>
        protected void SetBankTimeAndNames()
        {
            if ((_bksForOscil == null) || (_bksForOscil.BanksList == null) || (_bksForOscil.BanksList.Count < 1))
            {
                BankTimeAndNames = null;
                return;
            }

            double bkTime = 0;
            BankTimeAndNames = new List<Tuple<double, string>>();

            foreach (Bank bk in _bksForOscil.BanksList)
            {
                BankTimeAndNames.Add(new Tuple<double, string>(bkTime, bk.Name));
                bkTime += bk.Time;
            }

            // The list is filled after it was assigned, and the setter notified while it was still
            // empty, so the change is raised again.
            RaisePropertyChanged("BankTimeAndNames");
        }
        #endregion
        #region LoadSignals

        /// <summary>
        /// Rebuilds the whole oscillogram in a fixed order: choose the source banks, set labels and
        /// highlight, then analog, binary, input-contact and output-contact structures. The loaders
        /// read _bksForOscil, so it is set first. It ends by publishing a new list and clearing the
        /// stale state.
        /// </summary>
        protected void LoadSignals()
        {
            if (!IsEnabledReloadSignals)
                return;

            List<TransPotokStructure> lstTransStraccturesSignals = new List<TransPotokStructure>();
            TransPotokStructure config = null;

            if (IsExistProtocol)
                _bksForOscil = _bksFromResult;
            else
                _bksForOscil = Banks.GetMdl;

            SetBankTimeAndNames();

            #region Set SelectedBankTimes

            // In button mode LoadSignalsWithAnalysing does not recompute the highlight, so it is
            // recomputed here.
            if (IsRedrawOscilFromButton)
                SelectedBankTimes = GetSelectedBankTimes();

            #endregion

            #region Analog Signals

            if (LoadAnalogSignals(_bksForOscil))
                lstTransStraccturesSignals.Add(_analogSignalsStructure);

            #endregion
            #region Input signals

            if ((config = LoadBinarySignals(_bksForOscil)) != null)
                lstTransStraccturesSignals.Add(config);

            TransPotokStructure inContactsAssesments = LoadInContactsAssesments();

            // Assessment overlays are built first so the result traces can be merged into the same
            // signals.
            if ((_inContactsStructure = LoadInContactsFromResult(inContactsAssesments)) != null)
            {
                lstTransStraccturesSignals.Add(_inContactsStructure);
            }
            #endregion
            #region Out signals

            if ((_outContactsStructure = LoadOutContactsFromResult()) != null)
            {
                lstTransStraccturesSignals.Add(_outContactsStructure);
            }

            #endregion

            // A new list instance, so the setter always notifies.
            RetomSignals = lstTransStraccturesSignals;
            IsNeedRedrawOscil = false;
        }
        #endregion

        #region LoadProcessParametersFromModel

        /// <summary>
        /// A fresh view model on each load, wired to push its changes into the banks and given the
        /// window Parent. The field is set directly, so the notification is raised explicitly.
        /// </summary>
        private void LoadProcessParametersFromModel(ProcessParameters mdl)
        {
            _processParameters = new ProcessParametersVM();
            
            if (_processParameters != null)
            {
                _processParameters.LoadFromModel(mdl);
                _processParameters.Changed += OnChangedProcessParams;
                _processParameters.Parent = Parent;
                RaisePropertyChanged("ProcessParameters");
            }
        }
        #endregion
        #region LoadBanksFromModel

        /// <summary>
        /// A fresh bank view model on each load. It takes the already loaded process parameters and
        /// routes selection, edit, rename, COMTRADE and state-assessment events to this class.
        /// </summary>
        private void LoadBanksFromModel(Banks mdl)
        {
            _banks = new BanksVM();
            if (_banks != null)
            {
                _banks.LoadFromModel(mdl);
                _banks.SetProcessParams(ProcessParameters);
                _banks.NewBankSelected += OnNewBankSelected;
                _banks.BankChanged += OnBankChanged;
                _banks.BankNameChanged += OnBankNameChanged;
                _banks.ComtradeFilesChanged += OnComtradeFilesChanged;
                _banks.StateAssesmentChanged += OnStateAssesmentChanged;
                RaisePropertyChanged("Banks");
            }

        }
        #endregion
        #region LoadRampingFromModel

        /// <summary>
        /// Reuses an existing ramping view model, so references held by OnAddRamping and an open
        /// dialog stay valid.
        /// </summary>
        private void LoadRampingFromModel(Ramping mdl)
        {
            if (_ramping == null)
                _ramping = new RampingVM();

            if (_ramping != null)
            {
                _ramping.LoadFromModel(mdl);
                RaisePropertyChanged("Ramping");
            }
        }
        #endregion

        #region LoadTimeAssessmantsFromModel

        /// <summary>
        /// Built with the current result events. When mdl is null the view model still replaces the
        /// old one, but it is neither loaded nor announced.
        /// </summary>
        private void LoadTimeAssessmantsFromModel(TimeAssessments mdl)
        {
            _timeAssessments = new TimeAssessmentsVM(_eventsFromResult);
            if ((_timeAssessments != null) && (mdl != null))
            {
                _timeAssessments.LoadFromModel(mdl);
                RaisePropertyChanged("TimeAssessments");
            }
        }
        #endregion

        #region ResetAnalogChannelNamesFromRetom
        /// <summary>
        /// Обновление названий аналоговых сигналов отображаемых в окне банок
        /// </summary>
        /// <param name="e"></param>
        private void ResetAnalogChannelNamesFromRetom(InfoEventArgs e)
        {
            // Only analog-output senders are handled. Each bank renames its matching channels.
            VirtualAnalogOutputInfo out1 = e.Sender as VirtualAnalogOutputInfo;
            if (out1 != null)
            {
                if ((Banks == null) || (Banks.BanksList == null) || (Banks.BanksList.Count < 1))
                    return;

                foreach (BankVM bk in Banks.BanksList)
                    bk.ResetAnalogChannelNamesFromRetom(out1);
            }
        }
        #endregion
        #region ResetBinaryInputChannelNamesFromRetom
        /// <summary>
        ///  Обновление названий бинарных входов сигналы отображаемых в окне банок
        /// </summary>
        /// <param name="e"></param>
        private void ResetBinaryInputChannelNamesFromRetom(InfoEventArgs e)
        {
            VirtualDigitalInputInfo in1 = e.Sender as VirtualDigitalInputInfo;

            if (in1 == null)
                return;

            // The input's position in the device list equals the Index that the oscillogram
            // signals were created with, so it selects the signals to rename.
            int idx = _retomInfo.VirtualDigitalInputs.IndexOf(in1);

            if ((Banks == null) || (Banks.BanksList == null) || (Banks.BanksList.Count < 1))     
                return;

            foreach (BankVM bk in Banks.BanksList)
                bk.ResetBinaryInputNamesFromRetom(in1);

            // Renames the oscillogram signals in place, then reassigns the same list to force a
            // redraw.
            if ((_inContactsStructure != null) && (_inContactsStructure.SignalsList != null) && (_inContactsStructure.SignalsList.Count > 0))
            {
                foreach (TransPotokStructure.Signal sg in _inContactsStructure.SignalsList.Where(s => s.Index == idx))
                    sg.Name = _retomInfo.VirtualDigitalInputs[idx].Name;

                List<TransPotokStructure> allSignals = RetomSignals;
                RetomSignals = null;
                RetomSignals = allSignals;
            }
        }           
        #endregion
        #region ResetBinaryOutputChannelNamesFromRetom
        /// <summary>
        /// Обновление названий бинарных выходов сигналы отображаемых в окне банок
        /// </summary>
        /// <param name="e"></param>
        private void ResetBinaryOutputChannelNamesFromRetom(InfoEventArgs e)
        {
            VirtualDigitalOutputInfo out1 = e.Sender as VirtualDigitalOutputInfo;
            
            if (out1 == null)
                return;
            
            if ((Banks == null) || (Banks.BanksList == null) || (Banks.BanksList.Count < 1))
                return;

            foreach (BankVM bk in Banks.BanksList)
                bk.ResetBinaryOutputNamesFromRetom(out1);

            if ((_outContactsStructure != null) && (_outContactsStructure.SignalsList != null) && (_outContactsStructure.SignalsList.Count > 0))
            {
                // The output's position in the device list matches the Index of the output-contact
                // signals.
                int idx = _retomInfo.VirtualDigitalOutputs.IndexOf(out1);

                foreach (TransPotokStructure.Signal sg in _outContactsStructure.SignalsList.Where(s => s.Index == idx))
                    sg.Name = _retomInfo.VirtualDigitalOutputs[idx].Name;

                List<TransPotokStructure> allSignals = RetomSignals;
                RetomSignals = null;
                RetomSignals = allSignals;
            }
        }
        #endregion

        #region OnAnalogOutputsChanged
        /// <summary>
        /// A phase-type change of an analog output to None, A, B, C or N marks the archive for
        /// recreation and refreshes channel names in the banks. Other property changes are handled
        /// only by the base.
        /// </summary>
        protected override void OnAnalogOutputsChanged(object sender, InfoEventArgs e)
        {
            base.OnAnalogOutputsChanged(sender, e);
            
            if (e.PropertyName.Equals("ChanelType"))
            {
                IAnalogInfo info = (IAnalogInfo)e.Sender;
                switch (info.ChanelType)
                {
                    case AnalogChanelIDEnum.None:
                    case AnalogChanelIDEnum.A:
                    case AnalogChanelIDEnum.B:
                    case AnalogChanelIDEnum.C:
                    case AnalogChanelIDEnum.N:
                        _isNeedCreatNewArchive = true;
                        ResetAnalogChannelNamesFromRetom(e);
                        break;
                    default:
                        return;
                }                
            }
        }
        #endregion

        #region OnInfoChanged
        /// <summary>
        /// Отслеживание свойства у видимых элементов интерфейса - название входов, выходов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnInfoChanged(object sender, InfoEventArgs e)
        {
            // Hardware-related change types count as a reason for a new archive only after
            // HardwareSettings has been called.
            if (_isNeedAnalyseHardwareSettingsChange)
            {
                switch (e.InfoChangeType)
                {
                    case InfoChangeEventEnum.WorkingRetomPropertyChange:
                    case InfoChangeEventEnum.Settings:
                        _isNeedCreatNewArchive = true;
                        break;
                    case InfoChangeEventEnum.WorkingRetomsCollectionChange:
                        _isNeedCreatNewArchive = true;
                        break;
                    case InfoChangeEventEnum.AssociatedRetomsCollectionChange:
                        _isNeedCreatNewArchive = true;
                        break;
                    case InfoChangeEventEnum.ChangeHardwareState:
                        _isNeedCreatNewArchive = true;
                        break;
                }
            }

            // Name changes are routed by collection type: analog outputs, digital outputs or
            // digital inputs.
            if (e.PropertyName != null && e.PropertyName.Equals("Name"))
            {
                switch (e.InfoChangeType)
                {
                    case InfoChangeEventEnum.VirtualAnalogOutputsCollectionChange:
                        ResetAnalogChannelNamesFromRetom(e);
                        break;
                    case InfoChangeEventEnum.VirtualDigitalOutputsCollectionChange:
                        ResetBinaryOutputChannelNamesFromRetom(e);
                        break;
                    case InfoChangeEventEnum.VirtualDigitalInputsCollectionChange:
                        ResetBinaryInputChannelNamesFromRetom(e);
                        break;
                    default:
                        return;
                }
            }
        }
        #endregion

        #region RecalcRMSValues
        /// <summary>
        /// Only Independent and RLModel banks recalculate their RMS values.
        /// </summary>
        private void RecalcRMSValues()
        {
            if ((_banks == null) || (_banks.BanksList == null) || (_banks.BanksList.Count < 1))
                return;

            IEnumerable<BankVM> sineBanks = _banks.BanksList.Where(bk => (bk.Type == (int)emBankType.Independent) || (bk.Type == (int)emBankType.RLModel));
            foreach (BankVM bk in sineBanks)
            {
                bk.RecalcRMSValues();
            }
        }
        #endregion

        #region LoadFromModel

        /// <summary>
        /// Applies a model in a set order. It swaps device info to the archive's, builds the
        /// parameter and bank view models with reloading held off, parses results once Banks exists
        /// (LoadFromEvents uses Banks.GetMdl), builds ramping and time assessments, then enables
        /// reloading, builds the analog structure and draws. Exceptions are only logged.
        /// </summary>
        protected void LoadFromModel(Seq mdl)
        {
            try
            {
                // Gives the current bank view model a new empty bank-name collection before it is
                // replaced.
                if ((Banks != null)&&(Banks.BankNames != null))
                    Banks._bankNames = new ObservableCollection<string>();

                // The old mode is remembered so the notification is raised only when the effective
                // mode changes.
                bool needUpdateMode = IsAdvancedSeqMode;
                _mdl = mdl;
                _retomForArchive = mdl.Retom;

                // From here on, device events and edits go to the archive's device configuration.
                _retomInfo = _retomForArchive;
                _retomInfo.InfoChangeEvent += new EventHandler<InfoEventArgs>(OnInfoChanged);
                IsEnabledSelectSwitchBankIndex = _retomForArchive.WorkingRetoms.All(r => new RetomConfig(r).IsEnabledSelectSwitchBankIndex);
                // Advanced mode stays on only if the model asks for it and every working device
                // supports bank-index switching.
                IsAdvancedSeqMode = IsEnabledSelectSwitchBankIndex && mdl.IsAdvancedMode;
                RaisePropertyChanged("IsRedrawOscilFromButton");
                if (needUpdateMode != IsAdvancedSeqMode)
                    RaisePropertyChanged("IsAdvancedSeqMode");
                IsEnabledReloadSignals = false;
                LoadProcessParametersFromModel(mdl.ProcParams);
                LoadBanksFromModel(mdl.Banks);

                // Results are rebuilt from the archive's Result element against the new banks, or
                // cleared when it is absent.
                if (IsExistProtocol)
                {
                    _eventsFromResult = new RetomEvents(RootXElemen.Element("Result"), _retomForArchive);
                    _bksFromResult = Banks.GetMdl.LoadFromEvents(_eventsFromResult);
                }
                else
                {
                    _eventsFromResult = null;
                    _bksFromResult = null;
                }

                // Assessments receive the events before the signals are drawn, and again after the
                // RMS recalculation.
                UpdateStateAssessmentsResults();

                LoadRampingFromModel(mdl.Ramping);
                LoadTimeAssessmantsFromModel(mdl.TimeAssessts);

                IsEnabledReloadSignals = true;
                InitializeAnalogSignalsStructrure();

                LoadSignals();

                RecalcRMSValues();
                UpdateStateAssessmentsResults();

                // Recomputes the highlight for the freshly loaded selection.
                OnNewBankSelected(null, null);

            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }
        #endregion

        #region LoadFromXElement

        /// <summary>
        /// Applies an unpacked archive root. An empty element gives a fresh 3-bank model, an
        /// archive written at the work-folder "New" path, and a return of false. A compatible root
        /// is parsed (it may replace _retomInfo through ref) and applied with result deletion
        /// suspended, returning true. An incompatible one shows a warning and, on first load only,
        /// falls back to a new file.
        /// </summary>
        public bool LoadFromXElement(XElement el, bool firstLoad = false)
        {
            try
            {
                if ((el == null) || (!el.HasElements))
                {
                    string fName = WorkPath + "\\New." + ArchiveExtension;
                    Seq mdlNew = new Seq(_retomInfo, 3);
                    SaveArchive(fName, true);
                    _modelSave = new Seq(mdlNew);
                    LoadFromModel(mdlNew);
                    ArchiveName = fName;
                    return false;
                }

                RootXElemen = el;
                if (RootXElemen == null) return false;
                if (IsArchiveCompatible)
                {
                    // The test object is refreshed from the archive's TestObject element before
                    // the model is applied.
                    UpdateTestObject();
                    Seq newMdl = new Seq();

                    if (newMdl != null)
                    {
                        _isEnabledDeleteResult = false;
                        newMdl.LoadFromXElement(RootXElemen, ref _retomInfo);
                        _modelSave = new Seq(newMdl);
                        LoadFromModel(newMdl);
                        _isEnabledDeleteResult = true;
                        return true;
                    }
                }
                else
                {
                    string stMessage = "Версия архива несовместима с программой.";
                    if (firstLoad) stMessage += " Будет создан архив по умолчанию.";
                    
                    // The message box is shown through the application dispatcher, so it runs on
                    // the UI thread.
                    Application.Current.Dispatcher.Invoke(new Action(delegate {
                        MessageBox.Show(stMessage, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }));

                    if (firstLoad)
                    {
                        string fName = WorkPath + "\\New" + "." + ArchiveExtension;
                        OnNewFile(null);
                        SaveArchive(fName, true);
                    }

                    // False keeps LoadArchive from adopting this file name.
                    return false;
                }

                return false;
            }
            catch (Exception exc)
            {
                // Re-enabled here too, so a failed load does not leave result deletion blocked.
                _isEnabledDeleteResult = true;
                Logging.LogWriteException(exc);

                return false;
            }
        }
        #endregion

        #region LoadArchive

        /// <summary>
        /// Reads the outer XML with DTDs prohibited and no resolver. A "Data" child holds the
        /// base64 gzip of the real content, and without it the outer root is used directly. The
        /// outer version is copied onto the inner root because IsArchiveCompatible reads it there.
        /// A root without a version attribute ends in the catch and the error message.
        /// </summary>
        public bool LoadArchive(string fileName, bool firstLoad = false)
        {
            try
            {
                using (XmlReader xmlReader = XmlReader.Create(fileName, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    _activeXDocument = XDocument.Load(xmlReader);

                if (_activeXDocument == null)
                {
                    if (firstLoad)
                    {
                        fileName = WorkPath + "\\New" + "." + ArchiveExtension;
                        OnNewFile(null);
                        SaveArchive(fileName, true);
                    }
                    else
                        return false;
                }
                 // распаковка архива
                XElement compPart = _activeXDocument.Root.Element("Data");
                // If unpacking fails, RootXElemen is null, so LoadFromXElement takes its
                // empty-element path and LoadArchive returns false.
                RootXElemen = (compPart != null) ? UnpackArrayToXML(Convert.FromBase64String(compPart.Value)) : _activeXDocument.Root;
                // передача версии от основного архива подархиву
                if (RootXElemen != null)
                    RootXElemen.SetAttributeValue("version", _activeXDocument.Root.Attribute("version").Value);
                 
                if (!LoadFromXElement(RootXElemen, firstLoad))
                    return false;

                // The name is adopted only after a successful load, which also persists it as the
                // last archive.
                ArchiveName = fileName;
                RaisePropertyChanged("IsExistProtocol");

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    MessageBox.Show("Ошибка чтения  файла архива: " + fileName + ".", "Внимание", MessageBoxButton.OK, MessageBoxImage.Hand);
                }));
                
                return false;
            }
        }
        #endregion

        #region GetXElement

        /// <summary>
        /// Serialises the current model with its version attribute, adds the test object in
        /// standalone mode, and appends the existing Result so recorded results survive a save.
        /// Adding an element that already has a parent clones it, so RootXElemen keeps its own
        /// Result. Returns null on failure.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement sett = GetMdl.GetXElement(_isCallFromExternalProgramm);
                    sett.Add(new XAttribute("version", ProgVersion));

                    if (!IsCallFromExternalProgramm)
                        sett.Add(GetCurrentTestObjectXml());

                    XElement resEl = (RootXElemen != null) ? RootXElemen.Element("Result") : null;

                    if (resEl != null)
                        sett.Add(resEl);

                    return sett;
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return null;
                }
            }
        }
        #endregion

        #region GetXDocument

        /// <summary>
        /// Wraps GetXElement in the outer format read by LoadArchive: a "Root" with version and a
        /// "Data" child holding base64 gzip. Any failure along the way, including a null from
        /// packing, ends as null.
        /// </summary>
        public XDocument GetXDocument
        {
            get
            {
                try
                {
                    return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                        new XElement("Root", new XAttribute("version", ProgVersion),
                        new XElement("Data", Convert.ToBase64String(PackXmlToArray(GetXElement)))));
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return null;
                }
            }
        }
        #endregion

        #region GetXDocumentPostOut

        /// <summary>
        /// After a run, RootXElemen is replaced by fresh model XML plus version and a Result
        /// element built from the device strings. The returned document is uncompressed. When there
        /// are no results, Add ignores the null and no Result element appears.
        /// </summary>
        private XDocument GetXDocumentPostOut(List<string> arrRes)
        {
            try
            {
                RootXElemen = (_mdl == null) ? new XElement("Root") : GetMdl.GetXElement(_isCallFromExternalProgramm);
                XDocument xDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), RootXElemen);
                RootXElemen.Add(new XAttribute("version", ProgVersion), CreateResultsXElement(arrRes));
                return xDoc;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }

        }
        #endregion

        /// <summary>
        /// Serialises the element into one memory stream, then gzips it into a second one.
        /// Disposing the GZipStream writes the final compressed block, and leaveOpen true keeps
        /// archFile readable for ToArray after that. Returns null on failure.
        /// </summary>
        public byte[] PackXmlToArray(XElement element)
        {
            try
            {
                // сначала сохраняем XML в поток, а потом уже сжимаем

                Stream xml = new MemoryStream();
                xml.Flush();
                element.Save(xml);  // save into memory

                Stream archFile = new MemoryStream(); // in memory stream
                using (Stream compressionStream = new GZipStream(archFile, CompressionMode.Compress, true))
                {
                    xml.Position = 0;  // move back to the beginning
                    xml.CopyTo(compressionStream); // copy from one stream to another
                }
                xml.Close();
                
                return (archFile as MemoryStream).ToArray(); // makes a copy of the data as a byte array.
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }

        /// <summary>
        /// Reverses PackXmlToArray: gunzips the bytes to text and parses it with DTDs prohibited.
        /// Returns null when the data is not valid gzip or XML.
        /// </summary>
        public XElement UnpackArrayToXML(byte[] byteArray)
        {
            try
            {
                Stream archFile = new MemoryStream(byteArray);
                archFile.Position = 0;
                Stream decompressedStream = new GZipStream(archFile, CompressionMode.Decompress, true);
                StreamReader reader = new StreamReader(decompressedStream);
                string streamString = reader.ReadToEnd();
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(streamString), new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    return XElement.Load(xmlReader);
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }



        #region SaveArchive

        /// <summary>
        /// Builds the packed document, creates the target folder if needed, writes the file and
        /// records the name. With setStatusBar false the name is stored without notifications or
        /// persisting it to settings. Returns false on any failure.
        /// </summary>
        public bool SaveArchive(string fileName, bool setStatusBar = true)
        {
            try
            {
                _activeXDocument = GetXDocument;
                if (_activeXDocument == null)
                    return false;

                string dir = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                _activeXDocument.Save(fileName);
                if (setStatusBar)
                    ArchiveName = fileName;
                else
                    _archiveName = fileName;

                // A new snapshot, so IsChangeData reports no changes right after saving.
                _modelSave = new Seq(GetMdl);

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        #endregion
       
        #region CreateResultsXElement
        /// <summary>
        /// Запись результатов испытаний в XML-файл, который является общим без учета числа РЕТОМов
        /// </summary>
        /// <param name="arrResults"></param>
        /// <returns></returns>
        public virtual XElement CreateResultsXElement(List<string> arrResults)
        {
            try
            {
                if ((arrResults == null) || (arrResults.Count < 1))
                    return null;

                XElement xmlRetomList = new XElement("Result");
                List<XElement> lstRes = new List<XElement>();

                foreach (string str in arrResults)
                {
                    XElement xRoot = XDocument.Parse(str).Root;

                    XElement xElemResult = new XElement(xRoot.Element("Retom"));
                    xElemResult.Add(new XElement(xRoot.Element("Events")));
                    xmlRetomList.Add(xElemResult);
                }

                return xmlRetomList;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }
        #endregion
        #region LoadLastOpenArchive

        /// <summary>
        /// Opens the remembered archive as a first load. Without a name, without the file, in the
        /// designer, or after an exception, it creates and saves a new default archive in the work
        /// folder and returns false.
        /// </summary>
        public bool LoadLastOpenArchive()
        {
            try
            {
                string strArch = _lastOpenArchiveName;

                if ((string.IsNullOrEmpty(strArch) || strArch.Length == 0 || !File.Exists(strArch) || System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject())))
                {
                    strArch = WorkPath + "\\New" + "." + ArchiveExtension;

                    OnNewFile(null);
                    SaveArchive(strArch, true);
                    return false;
                }

                return LoadArchive(strArch, true);
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);

                string fName = WorkPath + "\\New" + "." + ArchiveExtension;
                OnNewFile(null);
                SaveArchive(fName, true);

                return false;
            }
        }
        #endregion

        #region SetLanguage

        /// <summary>
        /// Re-localises only the bank view model.
        /// </summary>
        public void SetLanguage()
        {
            if (_banks != null)
                _banks.SetLaguange();
        }

        /// <summary>
        /// Applies the base language change and the banks, then switches the test-object culture on
        /// the dispatcher of the Parent window, which must therefore be a Window.
        /// </summary>
        public override void SetLanguage(object parametr)
        {
            base.SetLanguage(parametr);

            SetLanguage();

            (Parent as Window).Dispatcher.Invoke(new Action(() =>
            {
                UpdateTestObjectLocalization();

            }));

        }
        #endregion

        #region FileNew
        public override void FileNew()
        {
            OnNewFile(null);
        }

        /// <summary>
        /// Points the time, user and contact switch conditions of every bank to the next bank.
        /// Example: three banks get next indexes 1, 2 and 3, so the last one points past the end of
        /// the list.
        /// </summary>
        private void SetLinearSwitchings()
        {
            try
            {
                int nextIdx;
                foreach (BankVM bk in Banks.BanksList)
                {
                    nextIdx = Banks.BanksList.IndexOf(bk) + 1;
                    bk.SwitchConditions.TimeSwitchCondition.NextBankIndex = nextIdx;
                    bk.SwitchConditions.UserSwitchCondition.NextBankIndex = nextIdx;
                    foreach (ContactSwitchConditionVM cond in bk.SwitchConditions.ContactSwitchConditions)
                        cond.NextBankIndex = nextIdx;
                }
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }

        /// <summary>
        /// Drops results and builds a DefaultBanksCount model for the current device info, with a
        /// snapshot so it counts as unchanged. It then chains the banks linearly and rebuilds
        /// RootXElemen from the model so later Result and TestObject lookups see the new content.
        /// The "New" path is only recorded; the file is not written here. On failure ArchiveName
        /// becomes empty.
        /// </summary>
        protected virtual void OnNewFile(object param)
        {
            try
            {
                DeleteResults();
                string fName = WorkPath + "\\New" + "." + ArchiveExtension;
                _retomForArchive = _retomInfo;
                Seq mdlNew = new Seq(_retomInfo, DefaultBanksCount);
                _modelSave = new Seq(mdlNew);
                LoadFromModel(mdlNew);
                SetLinearSwitchings();

                RootXElemen = GetMdl.GetXElement(!IsCallFromExternalProgramm);
                ArchiveName = fName;

                _isNeedCreatNewArchive = false;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                ArchiveName = string.Empty;
            }
        }
        #endregion

        #region FileOpen

        public override void FileOpen()
        {
            OnOpenFile(null);
        }

        /// <summary>
        /// Uses the WinForms dialog, and cancelling changes nothing. The load is not a first load,
        /// so an incompatible file produces only the warning and no default archive.
        /// </summary>
        private void OnOpenFile(object param)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Filter = string.Format("файлы *.{0} (*.{0})|*.{0}|все файлы (*.*)|*.*", ArchiveExtension);
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            LoadArchive(openFileDialog1.FileName);
        }
        #endregion

        #region FileSave

        /// <summary>
        /// Saves under the current name, which may be the work-folder "New" path.
        /// </summary>
        public override void FileSave()
        {
            SaveArchive(ArchiveName);
        }
        #endregion

        #region FileSaveAs

        public override void FileSaveAs()
        {
            OnSaveAs(null);
        }
        /// <summary>
        /// Falls back to Save As when no name has been recorded yet.
        /// </summary>
        private void OnSave(object param)
        {
            if (string.IsNullOrEmpty(ArchiveName))
            {
                OnSaveAs(null);
                return;
            }

            SaveArchive(ArchiveName);
        }

        /// <summary>
        /// Writes wherever the dialog points and adopts that name. Cancelling writes nothing.
        /// </summary>
        protected void OnSaveAs(object param)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.Filter = string.Format("файлы *.{0} (*.{0})|*.{0}|все файлы (*.*)|*.*", ArchiveExtension);
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            SaveArchive(saveFileDialog1.FileName);
        }

        private void OnExport(object param)
        {
        }

        private void OnPrint(object param)
        {
            int i = 0;
            i++;
        }

        private void OnPreview(object param)
        {
        }

        private void OnPrintSettings(object param)
        {
        }
        #endregion

        #region OnExit

        /// <summary>
        /// In standalone mode with unsaved changes: Cancel sets Cancel on a CancelEventArgs
        /// parameter and stops, Yes opens Save As and then continues whatever its outcome, No
        /// continues. A null parameter, as from the menu, then raises the close request. The
        /// window-closing path passes its CancelEventArgs and closes by itself.
        /// </summary>
        public void OnExit(object param)
        {
            if (!_isCallFromExternalProgramm)
            {
                if (IsChangeData)
                {
                    MessageBoxResult res = MessageBox.Show(Parent as Window, "Сохранить изменения в архив?", string.Empty, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                    if (res == MessageBoxResult.Cancel)
                    {
                        if (param is CancelEventArgs)
                            (param as CancelEventArgs).Cancel = true;

                        return;
                    }
                    else if (res == MessageBoxResult.Yes)
                        OnSaveAs(null);
                }
            }

            if (param == null)
                OnCloseWindow(this, null);
        }
        #endregion

        #region OnClear

        /// <summary>
        /// Results go first, so the highlight and signals are rebuilt from the edited banks.
        /// </summary>
        private void OnClear(object param)
        {
            DeleteResults();
            SelectedBankTimes = GetSelectedBankTimes();
            LoadSignals();
        }

        #endregion

        #region OnToolBar

        private void OnToolBar(object param)
        {
        }
        #endregion

        #region OnStatusBar

        private void OnStatusBar(object param)
        {
        }
        #endregion

        #region OnAllBanks

        private void OnAllBanks(object param)
        {
        }
        #endregion

        #region OnVectorDiagramm

        private void OnVectorDiagramm(object param)
        {
            int i = 0;
            i++;
        }

        private void OnZDiagramm(object param)
        {
            int i = 0;
            i++;
        }

        /// <summary>
        /// Explicit redraw for button mode.
        /// </summary>
        private void OnOscilogramm(object param)
        {
            LoadSignals();
        }
        #endregion

        #region GetProtocolDocument

        /// <summary>
        /// Builds a FlowDocument with a centred bold title and a two-row table of fixed text.
        /// Returns an empty document on failure.
        /// </summary>
        private Document GetProtocolDocument
        {
            get
            {
                try
                {
                    Document docum = new Document();
                    docum.Blocks.Add(new Paragraph(new Run("Протокол программы \"генератор последовательностей\"."))
                    {
                        TextAlignment = TextAlignment.Center,
                        FontSize = 18,
                        FontWeight = System.Windows.FontWeights.Bold
                    });

                    Table table = new Table();
                    TableRowGroup trg = new TableRowGroup();
                    table.RowGroups.Add(trg);

                    TableRow tr = new TableRow();
                    trg.Rows.Add(tr);
                    tr.Cells.Add(new TableCell(new Paragraph(new Run("xx"))));
                    tr.Cells.Add(new TableCell(new Paragraph(new Run("yy"))));

                    TableCell tc = new TableCell();
                    tc.Blocks.Add(new Paragraph(new Run("yy1")));
                    tc.Blocks.Add(new Paragraph(new Run("yy2")));
                    tc.Blocks.Add(new Paragraph(new Run("yy3")));
                    tr.Cells.Add(tc);

                    tr = new TableRow();
                    trg.Rows.Add(tr);
                    tr.Cells.Add(new TableCell(new Paragraph(new Run("xx1"))));
                    tr.Cells.Add(new TableCell(new Paragraph(new Run("yy2"))));

                    tc = new TableCell();
                    tc.Blocks.Add(new Paragraph(new Run("zz1")));
                    tc.Blocks.Add(new Paragraph(new Run("zz2")));
                    Table t = new Table();
                    TableRowGroup t2 = new TableRowGroup();
                    t.RowGroups.Add(t2);
                    TableRow tr2 = new TableRow();
                    t2.Rows.Add(tr2);
                    tr2.Cells.Add(new TableCell(new Paragraph(new Run("vv"))));
                    tr2.Cells.Add(new TableCell(new Paragraph(new Run("ww"))));

                    tc.Blocks.Add(t);

                    docum.Blocks.Add(table);
                    return docum;
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return new Document();
                }
            }
        }
        #endregion
        /// <summary>
        /// Reuses the protocol view model, gives it this instance, the archive name and the edited
        /// banks, and gives it the result banks as post-run banks, or an emptied list when there
        /// are none. The modal dialog is owned by the parent window, or by the application's main
        /// window when Parent is not a Window.
        /// </summary>
        protected virtual void OnProtocol(object param)
        {
            try
            {
                if (_protVM == null)
                    _protVM = new ProtocolVM();

                if (_protVM != null)
                {
                    _protVM.SeqVM = this;
                    _protVM.AssotiateCommands();
                    _protVM.ArchiveFileName = ArchiveName;
                    _protVM.BanksPredOut = Banks;
                    _protVM.Changed += protVM_Changed;

                    if (_bksFromResult == null)
                        _protVM.BanksPostOut.BanksList.Clear();
                    else
                        _protVM.BanksPostOut = new BankSwitchings(_bksFromResult);
                }
                
                _prot = new ProtocolControl()
                {
                    DataContext = _protVM
                };

                Window parentWnd = Parent as Window;

                _prot.Owner = (parentWnd != null) ? parentWnd : Application.Current.MainWindow;
                _prot.ShowDialog();
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }

        /// <summary>
        /// The protocol view model's Changed event closes the dialog.
        /// </summary>
        protected void protVM_Changed(object sender, EventArgs e)
        {
            if (_prot != null)
                _prot.Close();

        }

        #region OnDescription

        /// <summary>
        /// CommentsWnd edits Banks.Title, so that property serves as a temporary buffer. It is
        /// loaded with Title, read back only when the dialog returns true, and then emptied. The
        /// optional parameter becomes the owner window.
        /// </summary>
        private void OnDescription(object parameter)
        {
            if (Banks == null)
                return;

            Banks.Title = Title;

            CommentsWnd commnt = new CommentsWnd()
            {
                DataContext = Banks,
                Title = "Описание"
            };

            if (commnt == null)
                return;

            if (parameter != null)
                commnt.Owner = parameter as Window;

            if ((commnt.ShowDialog() == true) && (Banks != null))
                Title = Banks.Title;

            Banks.Title = string.Empty;
        }
        #endregion

        #region OnComment

        /// <summary>
        /// Same buffer scheme as OnDescription, applied to Comment.
        /// </summary>
        private void OnComment(object parameter)
        {
            if (Banks == null)
                return;

            Banks.Title = Comment;

            CommentsWnd commnt = new CommentsWnd()
            {
                DataContext = Banks,
                Title = "Комментарии"
            };

            if (commnt == null)
                return;

            if (parameter != null)
                commnt.Owner = parameter as Window;

            if ((commnt.ShowDialog() == true) && (Banks != null))
                Comment = Banks.Title;

            Banks.Title = string.Empty;
        }
        #endregion

        #region OnSummary

        /// <summary>
        /// Same buffer scheme as OnDescription, applied to Summary.
        /// </summary>
        private void OnSummary(object parameter)
        {
            if (Banks == null)
                return;

            Banks.Title = Summary;

            CommentsWnd commnt = new CommentsWnd()
            {
                DataContext = Banks,
                Title = "Заключение"
            };

            if (commnt == null)
                return;

            if (parameter != null)
                commnt.Owner = parameter as Window;

            if ((commnt.ShowDialog() == true) && (Banks != null))
                Summary = Banks.Title;

            Banks.Title = string.Empty;
        }
        #endregion

        #region OnAddRamping

        /// <summary>
        /// Makes sure a ramping view model exists and opens it modally. The view model's close
        /// event runs OnClosedRampingWnd, which appends the ramping banks.
        /// </summary>
        public void OnAddRamping(object parameter)
        {
            if (Ramping == null)
                Ramping = new RampingVM();

          

            rampWnd = new RampingWnd()
            {
                DataContext = Ramping
            };

            if(parameter!=null)rampWnd.Owner = parameter as Window;

            Ramping.CloseWindowEventHandler += new EventHandler(OnClosedRampingWnd);

            rampWnd.ShowDialog();
        }

        #endregion

        #region OnEnabledContact

        /// <summary>
        /// Only re-announces "IsEnabledOk" to bindings.
        /// </summary>
        public void OnEnabledContact(object sender, EventArgs e)
        {
            RaisePropertyChanged("IsEnabledOk");
        }

        #endregion

        #region OnAvary

        /// <summary>
        /// Shows the given text in a message box owned by the parent window.
        /// </summary>
        public void OnAvary(string val)
        {
            MessageBox.Show(Parent as Window, val, "Avary");
        }
        #endregion

        #region DeleteResults

        /// <summary>
        /// Does nothing when there is no root or while a load has suspended deletion. Otherwise it
        /// removes the Result element, clears the result data and pushes null events to the
        /// assessments. It does not redraw, so each caller reloads afterwards.
        /// </summary>
        protected void DeleteResults()
        {
            if ((RootXElemen == null)||(!_isEnabledDeleteResult))
                return;

            XElement el = RootXElemen.Element("Result");
            if (el != null)
                el.Remove();

            _bksFromResult = null;
            _eventsFromResult = null;
            RaisePropertyChanged("IsExistProtocol");
            UpdateStateAssessmentsResults();
            UpdateTimeAssessmentsResults();
        }
        #endregion
        #region OnMasterSlaveSyncEvent

        /// <summary>
        /// Both counters are reset in Start and Start2 and are compared with the number of working
        /// devices.
        /// </summary>
        int _retomReadyEventsCount = 0;
        int _retomStopEventsCount = 0;
        /// <summary>
        /// Counts ready reports. When the count reaches the number of working devices, it starts
        /// every non-master device, waits 500 ms, then starts the master and snapshots the model
        /// sent. The equality test makes this happen once per run.
        /// </summary>
        protected virtual void OnMasterSlaveSyncEvent(string results)
        {
            _retomReadyEventsCount++;

            if (_retomReadyEventsCount == _retomInfo.WorkingRetoms.Count)
            {
                foreach (Retom ret in _retomInfo.WorkingRetoms.Where(ret => ret != _retomInfo.Master))
                    ret.Driver.SendSequencerBanks_Start();

                System.Threading.Thread.Sleep(500);
                if (_retomInfo.Master != null)
                    _retomInfo.Master.Driver.SendSequencerBanks_Start();

                _modelToRetom = new Seq(GetMdl);
            }
        }
        #endregion
        #region OnEventsFromRetom

        /// <summary>
        /// One result string per device for the current run. Start and Start2 create a new list.
        /// </summary>
        List<string> _arrEvents = null;
        /// <summary>
        /// Runs on the UI thread. Until every working device has delivered a string it only
        /// collects. Then it rebuilds the archive document and Result, re-derives the result banks,
        /// redraws, and updates both kinds of assessment.
        /// </summary>
        protected virtual void OnEventsFromRetom(string results)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    _arrEvents.Add(results);

                    if (_arrEvents.Count < _retomInfo.WorkingRetoms.Count)
                        return;

                    _activeXDocument = GetXDocumentPostOut(_arrEvents);
                    _eventsFromResult = new RetomEvents(RootXElemen.Element("Result"), _retomForArchive);
                    _bksFromResult = Banks.GetMdl.LoadFromEvents(_eventsFromResult);
                    LoadSignals();
                    UpdateStateAssessmentsResults();
                    UpdateTimeAssessmentsResults();
                }));
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }
        #endregion
        #region OnChangedRetomInfo
        /// <summary>
        /// With no working devices, advanced mode is switched off. On a hardware state change the
        /// support flag is recomputed, and advanced mode is dropped when the flag becomes false.
        /// </summary>
        private void OnChangedRetomInfo(object sender, InfoEventArgs e)
        {
            if ((_retomInfo.WorkingRetoms == null) || (_retomInfo.WorkingRetoms.Count < 1))
            {
                IsAdvancedSeqMode = false;
                return;
            }

            if (e.InfoChangeType == InfoChangeEventEnum.ChangeHardwareState)
            {
                IsEnabledSelectSwitchBankIndex = _retomInfo.WorkingRetoms.All(r => new RetomConfig(r).IsEnabledSelectSwitchBankIndex);
                if (!IsEnabledSelectSwitchBankIndex && IsAdvancedSeqMode)
                    IsAdvancedSeqMode = false;
            }                
        }
        #endregion

        #region OnStartProcess
        /// <summary>
        /// Start events from several devices clear the results only once per run. OnStopProcess and
        /// Stop reset the flag.
        /// </summary>
        bool _IsStartProcess = false;
        public void OnStartProcess()
        {
            if (_IsStartProcess)
                return;

            _IsStartProcess = true;

            DeleteResults();
            LoadSignals();
        }
        #endregion

        /// <summary>
        /// Selection saved at start and restored after the run, since OnChangeCurrentBank moves the
        /// selection during it.
        /// </summary>
        int _selectedBankIndex = 0;
                                                                                              
        #region OnStopProcess

        /// <summary>
        /// Acts only after every working device has reported stop. It then restores the selection,
        /// clears the highlight, runs and clears the post-start callback, and in standalone mode
        /// asks asynchronously whether to save the results.
        /// </summary>
        public void OnStopProcess()
        {
            try
            {
                _retomStopEventsCount++;
                if (_retomStopEventsCount < _retomInfo.WorkingRetoms.Count)
                    return;

                _IsStartProcess = false;

                if (_selectedBankIndex < Banks.BanksList.Count)
                    Banks.SelectedBank = Banks.BanksList[_selectedBankIndex];

                SelectedBankTimes = new List<double>() { 0, 0 };

                #region Post start

                if (_actionPostStart != null)
                {
                    _actionPostStart(this);
                    _actionPostStart = null;
                }

                #endregion

                #region Message: save protocol?

                if (!_isCallFromExternalProgramm)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        if (MessageBox.Show(Parent as Window, "Процесс закончен !\nСохранить результаты испытаний?", "Внимание", System.Windows.MessageBoxButton.YesNo) ==
                        System.Windows.MessageBoxResult.Yes)
                            OnSaveAs(null);
                    }));
                }

                #endregion
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }
        #endregion
        #region OnChangeCurrentBank

        /// <summary>
        /// Filled by GetRetomXElement at start. OnChangeCurrentBank uses its keys as bank indexes.
        /// </summary>
        private Dictionary<int, int> _bankIndexes = null;
        public void OnChangeCurrentBank(int bkIndex)
        {
            if ((_bankIndexes == null) || (_bankIndexes.Count < 1) || (bkIndex >= _bankIndexes.Count))
                return;

            // The device-reported index is a position among the keys. Example: keys 0, 2, 5 with
            // index 1 select bank 2.
            int bankIndex = _bankIndexes.Keys.ElementAt(bkIndex);

            if (bankIndex < Banks.BanksList.Count)
                Banks.SelectedBank = Banks.BanksList[bankIndex];

            if ((Banks.SelectedBank != null) && (Banks.SelectedBank.SwitchConditions != null) && (Banks.SelectedBank.SwitchConditions.UserSwitchCondition != null))
            {
                UserSwitchConditionVM userCond = Banks.SelectedBank.SwitchConditions.UserSwitchCondition;

                // For a bank waiting for the user, it shows the instruction modally and then sends
                // "ContinueProcess" to every working device. The title and time come from the
                // first bank. Example: TimeForRetom 30 adds the prefix "(Tмакс =30 c)".
                if (userCond.IsEnabled)
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        string instrTitle = Banks.BanksList[0].SwitchConditions.UserSwitchCondition.InstructionTitle;

                        if (Banks.BanksList[0].Mdl.TimeForRetom < 70)
                            instrTitle = string.Format("(Tмакс ={0} c)", Banks.BanksList[0].Mdl.TimeForRetom) + instrTitle;

                        MessageBox.Show(userCond.InstructionText + "\nи нажмите кнопку ‛ОК‛.", instrTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                        foreach (Retom ret in _retomInfo.WorkingRetoms)
                            ret.Driver.OutRetomStringCommand("ContinueProcess");
                    }));
                }
            }
        }
        #endregion

        #region HardwareSettings
        /// <summary>
        /// Opens the base hardware dialog with change analysis enabled. If it returns true and the
        /// configuration changed, it offers a new sequence. Always returns true.
        /// </summary>
        public override bool HardwareSettings()
        {
            _isNeedAnalyseHardwareSettingsChange = true;
            if (base.HardwareSettings(false))
            {
                if (_isNeedCreatNewArchive)
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        if (MessageBox.Show(Parent as Window, "Вследствие изменения конфигурации аппаратных средств рекомендуется создать новую последовательность. Создать новый файл?", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            OnNewFile(null);
                    }));
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Callback passed to Start2. It runs once, after the stop, right away in demo mode, or
        /// with null after a failure, and is then cleared.
        /// </summary>
        private Action<object> _actionPostStart = null;

        /// <summary>
        /// Variant of Start that takes a completion callback and programs the devices directly
        /// instead of through base.Start. It builds one program string per working device,
        /// short-circuits in demo mode, and subscribes to device events on first use.
        /// </summary>
        public void Start2(Action<object> postAction)
        {
            _actionPostStart = postAction;
            _arrEvents = new List<string>();
            List<string> lstData = new List<string>();
            _retomReadyEventsCount = 0;
            _retomStopEventsCount = 0;
            _selectedBankIndex = Banks.SelectedIndex;

            try
            {
                bool newData = (_modelToRetom == null) || (_modelToRetom != GetMdl);
                newData = true;
                if (newData)
                {
                    foreach (Retom ret in _retomInfo.WorkingRetoms)
                    {
                        // _bankIndexes is overwritten for each device, so it ends up holding the
                        // map of the last working device.
                        XElement x = GetMdlForRetom.GetRetomXElement(ret, out _bankIndexes);

                        // A device whose program cannot be built aborts the whole start before
                        // anything is sent.
                        if (x == null)
                            return;

                        x.Add(new XAttribute("version", ProgVersion));

                        lstData.Add(x.ToString());
                    }
                }

                if (IsDemoMode && _actionPostStart != null)
                {
                    _actionPostStart(this);
                    _actionPostStart = null;
                    return;
                }

                // _isFirstStart is shared with Start, so the device event handlers are attached
                // once, by whichever method runs first.
                if (_isFirstStart)
                {
                    _retomInfo.MasterSlaveSyncEvent += delegate(object sender, RetomStateArgs e)
                    {
                        OnMasterSlaveSyncEvent(e.Value);
                    };

                    _retomInfo.EventResult += delegate(object sender, RetomEventResultArgs e)
                    {
                        OnEventsFromRetom(e.Result);
                    };

                    _retomInfo.StartEvent += delegate(object sender, RetomStartStopEventArgs e)
                    {
                        OnStartProcess();
                    };

                    _retomInfo.StopEvent += delegate(object sender, RetomStartStopEventArgs e)
                    {
                        OnStopProcess();
                    };

                    _retomInfo.CurrentBankChangeEvent += delegate(object sender, ChangeCurrentBankEventArgs e)
                    {
                        OnChangeCurrentBank(e.Index);
                    };

                    _isFirstStart = false;
                }

                if (IsPowerOn)
                {
                    IsRetomRunning = true;
                    Action delMessMethod;
                    for (int nRetomIndex = 0; nRetomIndex < _retomInfo.WorkingRetoms.Count; nRetomIndex++)
                    {
                        // lstData was built in the same WorkingRetoms order, so positions match.
                        if (!_retomInfo.WorkingRetoms[nRetomIndex].Driver.SendSequencerBanks_Programm(newData, lstData[nRetomIndex]))
                        {
                            // Dispatcher.Invoke is synchronous, so the captured loop index still
                            // names the failing device when the message is built.
                            delMessMethod = delegate() {
                                MessageBox.Show(Parent as Window, string.Format("Ошибка передачи данных в РЕТОМ №{0}",_retomForArchive.WorkingRetoms[nRetomIndex].RetomSN), "Внимание", MessageBoxButton.OK);
                            };
                            Application.Current.Dispatcher.Invoke(delMessMethod);
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                // A failure reports back by calling the callback with null.
                if (_actionPostStart != null)
                {
                    _actionPostStart(null);
                    _actionPostStart = null;
                }
            }
        }

        private bool _isFirstStart = true;
        /// <summary>
        /// Builds one program string per working device and subscribes to device events once. It
        /// then lets base.Start run the callback, which checks for working devices and sends each
        /// device its program when power is on.
        /// </summary>
        public override void Start()
        {
            _arrEvents = new List<string>();
            List<string> lstRetomData = new List<string>();
            _retomReadyEventsCount = 0;
            _retomStopEventsCount = 0;
            _selectedBankIndex = Banks.SelectedIndex;

            try
            {
                bool newData = (_modelToRetom == null) || (_modelToRetom != GetMdl);
                newData = true;
                if (newData)
                {
                    foreach (Retom ret in _retomInfo.WorkingRetoms)
                    {
                        XElement x = GetMdlForRetom.GetRetomXElement(ret, out _bankIndexes);

                        if (x == null)
                            return;

                        x.Add(new XAttribute("version", ProgVersion));

                        lstRetomData.Add(x.ToString());
                    }
                }

                if (_isFirstStart)
                {
                    _retomInfo.MasterSlaveSyncEvent += delegate(object sender, RetomStateArgs e)
                    {
                        OnMasterSlaveSyncEvent(e.Value);
                    };

                    _retomInfo.EventResult += delegate(object sender, RetomEventResultArgs e)
                    {
                        OnEventsFromRetom(e.Result);
                    };

                    _retomInfo.StartEvent += delegate(object sender, RetomStartStopEventArgs e)
                    {
                        OnStartProcess();
                    };

                    _retomInfo.StopEvent += delegate(object sender, RetomStartStopEventArgs e)
                    {
                        OnStopProcess();
                    };

                    _retomInfo.CurrentBankChangeEvent += delegate(object sender, ChangeCurrentBankEventArgs e)
                    {
                        OnChangeCurrentBank(e.Index);
                    };

                    _isFirstStart = false;
                }

                base.Start(delegate(MainWindowViewModel vm)
                {
                    if (IsPowerOn)
                    {
                        if ((_retomInfo.WorkingRetoms == null) || (_retomInfo.WorkingRetoms.Count < 1))
                        {
                            Logging.LogWriteLine("Ошибка получения рабочего РЕТОМа!!!", Logging.LogLevelEnum.Warning);
                            Application.Current.Dispatcher.Invoke(new Action(delegate
                            {
                                MessageBox.Show("Ошибка получения рабочего РЕТОМа!!!", "Внимание", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }));

                            return;
                        }

                        IsRetomRunning = true;
                        for (int nRetomIndex = 0; nRetomIndex < _retomInfo.WorkingRetoms.Count; nRetomIndex++)
                        {
                            if (!_retomInfo.WorkingRetoms[nRetomIndex].Driver.SendSequencerBanks_Programm(newData, lstRetomData[nRetomIndex]))
                            {
                                Application.Current.Dispatcher.Invoke(new Action(delegate
                                {
                                    MessageBox.Show(Parent as Window, string.Format("Ошибка передачи данных в РЕТОМ №{0}", _retomForArchive.WorkingRetoms[nRetomIndex].RetomSN), "Внимание", MessageBoxButton.OK);
                                }));
                            }
                        }
                    }
                });
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }

        /// <summary>
        /// Clears the start flag so the next start event clears the results again.
        /// </summary>
        public override void Stop()
        {
            _IsStartProcess = false;
            base.Stop();
        }

        #region OnPause

        private void OnPause(object param)
        {
        }
        #endregion

        /// <summary>
        /// Closing the help window releases the instance so OnHelp creates a new one next time.
        /// </summary>
        private void hlpWnd_Closed(object sender, EventArgs e)
        {
            _hlpWnd.Close();
            _hlpWnd = null;
        }
        #region AddRampingBanks

        /// <summary>
        /// Appends banks generated from the ramping settings, provided banks and ramping both
        /// exist.
        /// </summary>
        private void AddRampingBanks()
        {
            if (Banks == null || Banks.BanksList == null || Ramping == null)
                return;
            Banks.AddRamping(Ramping);
        }

        /// <summary>
        /// Closes the dialog, detaches this handler so a later opening does not attach it twice,
        /// and appends the ramping banks.
        /// </summary>
        public void OnClosedRampingWnd(object sender, EventArgs e)
        {
            try
            {
                if (rampWnd != null)
                {
                    rampWnd.Close();
                    rampWnd = null;
                }


                if (Ramping == null)
                    return;

                Ramping.CloseWindowEventHandler -= new EventHandler(OnClosedRampingWnd);

                AddRampingBanks();
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }

        #endregion

        #region Справка
        /// <summary>
        /// A single help window: created on first use, focused and shown again while it exists.
        /// </summary>
        private void OnHelp(object param)
        {
            if (_hlpWnd == null)
            {
                _hlpWnd = new HelpWnd();
                _hlpWnd.Closed += new EventHandler(hlpWnd_Closed);
            }
            else
                _hlpWnd.Focus();

            _hlpWnd.Show();
        }

        /// <summary>
        /// Shows the program name and ProgVersion.
        /// </summary>
        private void OnAbout(object param)
        {
            MessageBox.Show("Программа формирования последовательностей сигналов\nВерсия: " + ProgVersion, "О программе");
        }

        #region TestObject
        /// <summary>
        /// Standalone start enables the test-object command. The test object is then loaded from
        /// the current archive.
        /// </summary>
        private void InitTestObject()
        {
            CanTestObjectCommand = !IsCallFromExternalProgramm;
            UpdateTestObject();
        }

        /// <summary>
        /// Initialises the shared test-object manager from the archive's TestObject element, which
        /// may be null, and reports a parse failure in a message box. It then applies the current
        /// culture.
        /// </summary>
        private void UpdateTestObject()
        {
            try
            {
                if (!TestObjectManager.Instance.Init(GetTestObjectXml()))
                {
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {

                        MessageBox.Show("Ошибка разбора данных объекта испытаний");

                    }));

                }
                UpdateTestObjectLocalization();
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
            }
        }

        /// <summary>
        /// Returns null when there is no archive root or it has no TestObject element.
        /// </summary>
        private XElement GetTestObjectXml()
        {
            if (RootXElemen == null)
                return null;

            return RootXElemen.Element("TestObject");
        }

        /// <summary>
        /// The manager's XML is what GetXElement stores in standalone archives.
        /// </summary>
        private XElement GetCurrentTestObjectXml()
        {
            return TestObjectManager.Instance.GetXml();
        }

        /// <summary>
        /// Uses Language, or "ru-RU" when it is empty, as the project culture, then re-localises
        /// the test-object manager.
        /// </summary>
        private void UpdateTestObjectLocalization()
        {
            Ralvevel.Frameworks.Relay.Globalization.ProjectCulture.Current = new System.Globalization.CultureInfo(string.IsNullOrEmpty(Language) ? "ru-RU" : Language);
            TestObjectManager.Instance.UpdateCulture();
        }

        /// <summary>
        /// Opens the test-object window by setting a property the view binds to.
        /// </summary>
        public override void TestObject()
        {
            IsTestObjectWindowOpen = true;
        }

        private bool _IsTestObjectWindowOpen = false;
        public bool IsTestObjectWindowOpen
        {
            get
            {
                return _IsTestObjectWindowOpen;
            }
            set
            {
                if (_IsTestObjectWindowOpen != value)
                {
                    _IsTestObjectWindowOpen = value;

                    RaisePropertyChanged("IsTestObjectWindowOpen");

                    RaisePropertyChanged("IsTestObjectWindowOpen");
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
