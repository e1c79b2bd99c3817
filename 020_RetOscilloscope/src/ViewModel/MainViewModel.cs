/*
 * Lets a user configure the oscilloscope, run it, and save its COMTRADE recordings, each of which
 * is a .cfg file with a matching .dat file. Most bindable properties read and write
 * _retomInfo.OscillConfig directly, so the UI, the OscilloscopeThread built in the constructor and
 * the base class all see the same settings. Start connects if needed and begins the thread, and
 * Stop and Dispose end it. When the hardware reports a trigger, the recording path goes through
 * OnOscilloscopeTriggerFire to LoadComtrade, which stores the path and runs
 * LoadComtradeFileCommand. Save and Save As copy the stored .cfg/.dat pair under a new base name,
 * and server busy and free events turn triggering on and off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;

using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using RetOscilloscope.View;
using QuaneDor.Info.Osilloscope;
using RetOscilloscope.Base;
using DranoVan.RetomConfig.View;
using QuaneDor;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows;
using QuaneDor.Threading;
using RetBase;

namespace RetOscilloscope.ViewModel
{
    /// <summary>
    /// MainViewModel class.
    /// </summary>
    public class MainViewModel : MainWindowViewModel
    {
        #region fields
        /// <summary>
        /// Full path of the current .cfg file, or empty when none is loaded or chosen. The
        /// CanFileSave and CanFileSaveAs getters test this field, and FileSave and FileSaveAs
        /// derive the .cfg/.dat base path from it. LoadComtrade writes the field directly, so no
        /// PropertyChanged is raised for FileName on that path.
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// File filter for create and load configuration file <see cref="FileNew"/> and <see cref="FileOpen"/>
        /// </summary>

        private static string _dlgFilter = "COMTRADE (.cfg)|*.cfg";
        /// <summary>
        /// DigitalInput channels selected in osillscope<see cref="SelectedDigitalInput"/>
        /// </summary>
        private IList<DigitalInputInfo> _selectedDigitalInput;
        /// <summary>
        /// AnalogInput channels selected in osillscope<see cref="SelectedAnalogInput"/>
        /// </summary>
        private IList<AnalogInputInfo> _selectedAnalogInput;
        /// <summary>
        /// Command for open comtrade file
        /// </summary>
        private ICommand _loadComtradeFileCommand;
        /// <summary>
        /// Defines that trigggering of oscilloscope is active.
        /// </summary>
        private bool _isAllowTriggering;
        /// <summary>
        /// Osillscope thread
        /// </summary>
        private OscilloscopeThread _oscilThread = null;

        /// <summary>
        /// Hide oscilloscope settings
        /// </summary>
        private bool _hideOscillSetings;

        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
            // Defaults are filled in only when a configuration exists; otherwise the saved
            // selections are left as they are.
            if (_retomInfo != null && _retomInfo.OscillConfig != null)
            {
                // An empty saved analog selection gets the first enabled virtual channel in list
                // order. For example, if channel 0 is disabled and channels 1 and 2 are enabled,
                // channel 1 is added. If no channel is enabled, the list stays empty.
                if (_retomInfo.OscillConfig.SelectedAnalogInputList.Count == 0)
                {
                    var q = _retomInfo.VirtualAnalogInputChanels.Where(p => p.IsEnabled == true);
                    if (q.Count() > 0)
                    {
                        _retomInfo.OscillConfig.SelectedAnalogInputList.Add(q.First());
                    }
                }

                // When no digital channel is saved, the fourth virtual digital input (index 3) is
                // preselected. With fewer than four inputs, the list stays empty.
                if (_retomInfo.OscillConfig.SelectedDigitalInputList.Count == 0)
                {
                    var d = _retomInfo.VirtualDigitalInputs;
                    if (d.Count() > 3)
                    {
                        _retomInfo.OscillConfig.SelectedDigitalInputList.Add(d[3]);
                    }
                }
            }

            // The thread is created even when _retomInfo is null, so Start, Stop and Dispose can
            // use it without a null check. It shares the same RetomInfo object as this view model
            // and therefore sees every configuration change made through the properties below.
            _oscilThread = new OscilloscopeThread() 
            { 
                RetomInfo = this._retomInfo
            };
        }
        #endregion

        #region methods
        ///<inheritdoc/>
        public override void FileNew()
        {
            // Clearing the name also makes CanFileSave and CanFileSaveAs report false, because
            // both getters test the backing field.
            FileName = string.Empty;
        }

        ///<inheritdoc/>
        public override void FileOpen()
        {
            var dlg = new OpenFileDialog();
            // The dialog opens on the current recording if there is one.
            dlg.FileName = string.IsNullOrEmpty(FileName) ? "" : FileName;
            dlg.DefaultExt = ".cfg";
            dlg.Filter = _dlgFilter;
            // Cancelling leaves FileName unchanged and loads nothing.
            if (dlg.ShowDialog() == true)
            {
                FileName = dlg.FileName;
            }
            else return;

            // FileName already holds the chosen path here. If the file is gone, nothing is loaded
            // but the name stays set.
            if (!System.IO.File.Exists(FileName)) return;

            LoadComtrade(FileName);
        }

        ///<inheritdoc/>
        public override void FileSave()
        {
            // Without a current file, the user first picks one with a save dialog. Cancelling it
            // leaves everything unchanged.
            if (string.IsNullOrEmpty(FileName))
            {
                var dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = "COMTRADE";
                dlg.DefaultExt = ".cfg";
                dlg.Filter = _dlgFilter;
                if (dlg.ShowDialog() == true)
                {
                    FileName = dlg.FileName;
                }
                else return;
            }

            if (string.IsNullOrEmpty(FileName))
                return;

            // Strips the extension but keeps the directory, so D:\data\fault.cfg gives
            // D:\data\fault. The .cfg and .dat names are then built from that base.
            var sourcePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_fileName), System.IO.Path.GetFileNameWithoutExtension(_fileName));

            // Both halves of the pair must exist. The .cfg file is checked first, so when both are
            // missing only the .cfg path is reported. The missing path fills the first format
            // placeholder of the Error_FileNotFound resource. If either resource string cannot be
            // found, the method returns without any message.
            if (!System.IO.File.Exists(sourcePath + ".cfg"))
            {
                var title = Parent.TryFindResource("Error_FileNotFound_Title") as string;
                var message = Parent.TryFindResource("Error_FileNotFound") as string;
                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message))
                {
                    DranoVan.Windows.Core.MessageBox.Show(Parent, string.Format(message, sourcePath + ".cfg"),
                                 title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return;
            }

            // Same check for the data half of the recording.
            if (!System.IO.File.Exists(sourcePath + ".dat"))
            {
                var title = Parent.TryFindResource("Error_FileNotFound_Title") as string;
                var message = Parent.TryFindResource("Error_FileNotFound") as string;
                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message))
                {
                    DranoVan.Windows.Core.MessageBox.Show(Parent, string.Format(message, sourcePath + ".dat"),
                                 title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return;
            }

            // Destination base built the same way from FileName. The comparison below is an
            // ordinal string comparison, so paths that differ only in letter case or separators
            // count as different.
            var _dir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.FileName), System.IO.Path.GetFileNameWithoutExtension(FileName));
            if (_dir != sourcePath)
            {
                try
                {
                    // File.Copy without the overwrite flag throws IOException if the target
                    // exists, so old targets are deleted first. The .cfg file is copied before the
                    // .dat file. If the second copy fails, a new .cfg is left without its .dat.
                    if (System.IO.File.Exists(_dir + ".cfg"))
                        System.IO.File.Delete(_dir + ".cfg");
                    if (System.IO.File.Exists(_dir + ".dat"))
                        System.IO.File.Delete(_dir + ".dat");

                    System.IO.File.Copy(sourcePath + ".cfg", _dir + ".cfg");
                    System.IO.File.Copy(sourcePath + ".dat", _dir + ".dat");
                }
                catch (Exception e)
                {
                    // Any IO or access failure is logged first. A message box follows only if the
                    // Error_Title resource exists, and no exception leaves the method.
                    RetBase.Log.Logging.LogWriteException<MainViewModel>(e);

                    var title = Parent.TryFindResource("Error_Title") as string;
                    if (!string.IsNullOrEmpty(title))
                    {
                        DranoVan.Windows.Core.MessageBox.Show(Parent, e.Message,
                                     title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        ///<inheritdoc/>
        public override void FileSaveAs()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = "COMTRADE";
            dlg.DefaultExt = ".cfg";
            dlg.Filter = _dlgFilter;
            // The loaded recording is the source; the chosen path becomes the current file.
            var sourceFile = _fileName;
            // On cancel, FileName keeps its old value and nothing is copied.
            if (dlg.ShowDialog() == true)
            {
                FileName = dlg.FileName;
            }
            else return;

            // Guard for a dialog that returns OK with an empty name.
            if (string.IsNullOrEmpty(FileName))
                return;

            // With no loaded recording there is nothing to copy, but FileName already holds the
            // chosen path.
            if (string.IsNullOrEmpty(sourceFile))
            {
                return;
            }

            // Source base from the path captured before the dialog. For example, D:\a\rec.cfg
            // gives D:\a\rec.
            var sourcePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sourceFile), System.IO.Path.GetFileNameWithoutExtension(sourceFile));

            // As in FileSave, the .cfg file is checked first and the message appears only when
            // both resource strings exist.
            if (!System.IO.File.Exists(sourcePath + ".cfg"))
            {
                var title = Parent.TryFindResource("Error_FileNotFound_Title") as string;
                var message = Parent.TryFindResource("Error_FileNotFound") as string;
                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message))
                {
                    DranoVan.Windows.Core.MessageBox.Show(Parent, string.Format(message, sourcePath + ".cfg"),
                                 title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return;
            }

            if (!System.IO.File.Exists(sourcePath + ".dat"))
            {
                var title = Parent.TryFindResource("Error_FileNotFound_Title") as string;
                var message = Parent.TryFindResource("Error_FileNotFound") as string;
                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message))
                {
                    DranoVan.Windows.Core.MessageBox.Show(Parent, string.Format(message, sourcePath + ".dat"),
                                 title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return;
            }

            // The new name loses its extension, so choosing D:\b\copy.cfg, or even copy.txt,
            // produces D:\b\copy.cfg and D:\b\copy.dat. When it equals the source base, nothing is
            // copied.
            var _dir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.FileName), System.IO.Path.GetFileNameWithoutExtension(FileName));
            if (_dir != sourcePath)
            {
                try
                {
                    // Existing targets are removed so that File.Copy does not throw IOException.
                    // If a later step fails, a removed target is not restored.
                    if (System.IO.File.Exists(_dir + ".cfg"))
                        System.IO.File.Delete(_dir + ".cfg");
                    if (System.IO.File.Exists(_dir + ".dat"))
                        System.IO.File.Delete(_dir + ".dat");

                    System.IO.File.Copy(sourcePath + ".cfg", _dir + ".cfg");
                    System.IO.File.Copy(sourcePath + ".dat", _dir + ".dat");
                }
                catch (Exception e)
                {
                    // Errors are logged and shown with the Error_Title text when that resource
                    // exists; otherwise they are only logged.
                    RetBase.Log.Logging.LogWriteException<MainViewModel>(e);

                    var title = Parent.TryFindResource("Error_Title") as string;
                    if (!string.IsNullOrEmpty(title))
                    {
                        DranoVan.Windows.Core.MessageBox.Show(Parent, e.Message,
                                     title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        ///<inheritdoc/>
        protected override bool CanFileSave
        {
            get
            {
                // Saving is possible once a file path is known, whether loaded, opened or chosen.
                return !string.IsNullOrEmpty(_fileName);
            }
            set
            {
                base.CanFileSave = value;
            }
        }

        ///<inheritdoc/>
        protected override bool CanFileSaveAs
        {
            get
            {
                // Same rule as CanFileSave: enabled only when a current file path exists.
                return !string.IsNullOrEmpty(_fileName);
            }
            set
            {
                base.CanFileSave = value;
            }
        }

        ///<inheritdoc/>
        public override void Start()
        {
            // When disconnected, starting is handed to the connect callback. The callback checks
            // IsConnected again because the connection attempt can fail, and in that case nothing
            // runs.
            if (!IsConnected)
            {
                Connect(viewModel =>
                {
                    if (IsConnected)
                    {
                        // The completion callback resets IsRetomRunning when the thread finishes,
                        // which re-enables the settings panel through IsEnabled.
                        _oscilThread.BeginRun(null, thread => { IsRetomRunning = false; });
                        IsRetomRunning = true;
                    }
                });
                // The return keeps the thread from being started a second time below.
                return;
            }

            // Already connected, so the thread starts at once. IsRetomRunning is set after
            // BeginRun, which disables the settings panel.
            _oscilThread.BeginRun(null, thread => { IsRetomRunning = false; });
            IsRetomRunning = true;
        }

        ///<inheritdoc/>
        public override void Stop()
        {
            // The thread is asked to stop first, then the running flag is cleared so that
            // IsEnabled turns true.
            _oscilThread.StopProcess();
            IsRetomRunning = false;
        }

        ///<inheritdoc/>
        public override void Pause()
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// COMTRADE file (.cfg) of the current recording
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // PropertyChanged is raised only on a real change, so assigning the same path does
                // nothing.
                if (_fileName != value)
                {
                    _fileName = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or sets <see cref="OscilloscopeModeEnum"/> for osillicope
        /// </summary>
        public OscilloscopeModeEnum Mode
        {
            get
            {
                // All configuration properties from here on read from and write to
                // _retomInfo.OscillConfig without a null check. They need _retomInfo and its
                // OscillConfig to be set, or a NullReferenceException follows. Each setter raises
                // PropertyChanged only when the value differs.
                return _retomInfo.OscillConfig.Mode;
            }
            set
            {
                if (this.Mode != value)
                {
                    _retomInfo.OscillConfig.Mode = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or gets <see cref="OscilloscopeTriggeringEnum"/> for oscilloscope
        /// </summary>
        public OscilloscopeTriggeringEnum Triggering
        {
            get
            {
                return _retomInfo.OscillConfig.Triggering;
            }
            set
            {
                if (this.Triggering != value)
                {
                    _retomInfo.OscillConfig.Triggering = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or sets <see cref="DigitalInputInfo"/> selected for digital input <see cref="OscilloscopeTriggeringEnum.DigitalInput"/> 
        /// </summary>
        public IList<DigitalInputInfo> SelectedDigitalInput
        {
            get
            {
                // The collection is created on first read and holds a copy of the saved digital
                // selection. Later changes made directly to the configuration list do not show up
                // in this copy.
                if (this._selectedDigitalInput == null)
                {
                    this._selectedDigitalInput = new ObservableCollection<DigitalInputInfo>(_retomInfo.OscillConfig.SelectedDigitalInputList);
                    var target = (INotifyCollectionChanged)this._selectedDigitalInput;
                    // Only Add and Remove are mirrored into the configuration list. Replace, Move
                    // and Reset, such as Clear, change this collection only, so the two can drift
                    // apart. Null items are skipped.
                    target.CollectionChanged += (sener, e) =>
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                foreach (DigitalInputInfo item in e.NewItems)
                                {
                                    if (item != null && _retomInfo != null && _retomInfo.OscillConfig != null)
                                        _retomInfo.OscillConfig.SelectedDigitalInputList.Add(item);
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (DigitalInputInfo item in e.OldItems)
                                {
                                    if (item != null && _retomInfo != null && _retomInfo.OscillConfig != null)
                                        _retomInfo.OscillConfig.SelectedDigitalInputList.Remove(item);
                                }
                                break;
                        }

                        return;
                    };
                }

                return this._selectedDigitalInput;
            }
        }
        /// <summary>
        /// Sets or gets <see cref="OscilloscopeTriggeringLevelEnum"/> for digital input <see cref="OscilloscopeTriggeringEnum.DigitalInput"/> 
        /// </summary>
        public OscilloscopeTriggeringLevelEnum DigitalInputTriggering
        {
            get
            {
                return _retomInfo.OscillConfig.DigitalInputTriggeringLevel;
            }
            set
            {
                if (this.DigitalInputTriggering != value)
                {
                    _retomInfo.OscillConfig.DigitalInputTriggeringLevel = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or sets <see cref="AnalogInputInfo"/> selected for analog input <see cref="OscilloscopeTriggeringEnum.AnalogInput"/> 
        /// </summary>
        public IList<AnalogInputInfo> SelectedAnalogInput
        {
            get
            {
                if (this._selectedAnalogInput == null)
                {
                    // Same lazy copy as SelectedDigitalInput, but for the saved analog selection.
                    this._selectedAnalogInput = new ObservableCollection<AnalogInputInfo>(_retomInfo.OscillConfig.SelectedAnalogInputList);
                    var target = (INotifyCollectionChanged)this._selectedAnalogInput;
                    // Add and Remove on the bound collection are copied into the configuration
                    // list. Other actions are not copied, and null items are ignored.
                    target.CollectionChanged += (sener, e) =>
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                foreach (AnalogInputInfo item in e.NewItems)
                                {
                                    if (item != null && _retomInfo != null && _retomInfo.OscillConfig != null)
                                        _retomInfo.OscillConfig.SelectedAnalogInputList.Add(item);
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (AnalogInputInfo item in e.OldItems)
                                {
                                    if (item != null && _retomInfo != null && _retomInfo.OscillConfig != null)
                                        _retomInfo.OscillConfig.SelectedAnalogInputList.Remove(item);
                                }
                                break;
                        }

                        return;
                    };
                }

                return this._selectedAnalogInput;
            }
        }
        /// <summary>
        /// Sets or gets <see cref="OscilloscopeTriggeringLevelEnum"/> for analog input <see cref="OscilloscopeTriggeringEnum.AnalogInput"/> 
        /// </summary>
        public OscilloscopeTriggeringLevelEnum AnalogInputTriggering
        {
            get
            {
                return _retomInfo.OscillConfig.AnalogInputTriggeringLevel;
            }
            set
            {
                if (this.AnalogInputTriggering != value)
                {
                    _retomInfo.OscillConfig.AnalogInputTriggeringLevel = value;

                    RaisePropertyChanged();
                }
            }
        }


        /// <summary>
        /// Sets or gets value for osillscope update info in seconds
        /// </summary>
        public double UpdateTime
        {
            get
            {
                // Update interval in seconds, stored in the configuration read by the oscilloscope
                // thread.
                return _retomInfo.OscillConfig.UpdateTime;
            }
            set
            {
                if (this.UpdateTime != value)
                {
                    _retomInfo.OscillConfig.UpdateTime = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or gets external sync paramaters for oscilloscope <see cref="OscilloscopeExternalSyncEnum"/>
        /// </summary>
        public OscilloscopeExternalSyncEnum ExternalSync
        {
            get
            {
                return _retomInfo.OscillConfig.ExternalSync;
            }
            set
            {
                if (this.ExternalSync != value)
                {
                    _retomInfo.OscillConfig.ExternalSync = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or sets value for analog input triggering <see cref="OscilloscopeTriggeringEnum.AnalogInput"/>
        /// </summary>
        public double AnalogInputValueTriggering
        {
            get
            {
                return _retomInfo.OscillConfig.AnalogInputTriggeringValue;
            }
            set
            {
                if (this.AnalogInputValueTriggering != value)
                {
                    _retomInfo.OscillConfig.AnalogInputTriggeringValue = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or gets config parameter <see cref="LoadInputBuffer"/> for oscillescope <see cref="OscilloscopeConfigInfo.LoadDigitalInputs"/>
        /// </summary>
        public bool LoadInputBuffer
        {
            get
            {
                // This property is bound under a different name from the configuration field it
                // changes, LoadDigitalInputs.
                return _retomInfo.OscillConfig.LoadDigitalInputs;
            }
            set
            {
                if (this.LoadInputBuffer != value)
                {
                    _retomInfo.OscillConfig.LoadDigitalInputs = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or gets value for the working time of triggering in seconds <see cref="OscilloscopeConfigInfo.LatchTime"/>
        /// </summary>
        public double WorkingTime
        {
            get
            {
                // The value is exposed as WorkingTime but stored as the configuration's LatchTime,
                // in seconds.
                return _retomInfo.OscillConfig.LatchTime;
            }
            set
            {
                if (this.WorkingTime != value)
                {
                    _retomInfo.OscillConfig.LatchTime = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets or gets value in Hz for sampling frequency <see cref="OscilloscopeConfigInfo.SamplingFreq"/>
        /// </summary>
        public double SamplingFreq
        {
            get
            {
                // Sampling frequency in Hz. OnServerBusy sets it to 10000 when the oscilloscope
                // program becomes active.
                return _retomInfo.OscillConfig.SamplingFreq;
            }
            set
            {
                if (this.SamplingFreq != value)
                {
                    _retomInfo.OscillConfig.SamplingFreq = value;

                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// List of retoms connecteds
        /// </summary>
        public IList<Retom> WorkingRetoms
        {
            // Returns the live list from the shared info object without copying it.
            get { return _retomInfo.WorkingRetoms; }
        }
        /// <summary>
        /// Collection of analog input channels <see cref="SelectedAnalogInput"/>
        /// </summary>
        public IList<AnalogInputInfo> AnalogInputs
        {
            get
            {
                // The list of all virtual analog channels from which SelectedAnalogInput is
                // chosen. The constructor's default pick also comes from this list.
                return _retomInfo.VirtualAnalogInputChanels;
            }
        }
        /// <summary>
        /// Collection of digital <see cref="DigitalInputInfo"/>
        /// </summary>
        public IList<DigitalInputInfo> DigitalInputs
        {
            get
            {
                return _retomInfo.VirtualDigitalInputs;
            }
        }

        /// <summary>
        /// Gets or set the value that defines whether the oscilloscope is triggering.
        /// </summary>
        public bool IsAllowTriggering
        {
            get
            {
                return this._isAllowTriggering;
            }
            set
            {
                if (this._isAllowTriggering != value)
                {
                    this._isAllowTriggering = value;
                    // Turning triggering off also sets Triggering to NoTrigger before this
                    // property's own change is raised. Turning it on leaves Triggering as it was.
                    if (!this._isAllowTriggering)
                        Triggering = OscilloscopeTriggeringEnum.NoTrigger;

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the command for open comtrade file.
        /// </summary>
        public ICommand LoadComtradeFileCommand
        {
            get
            {
                // Set from outside this class. If it stays null, LoadComtrade stores the path but
                // loads nothing.
                return this._loadComtradeFileCommand;
            }
            set
            {
                if (this._loadComtradeFileCommand != value)
                {
                    this._loadComtradeFileCommand = value;

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Hide oscilloscope settings
        /// </summary>
        public bool HideOscillSetings
        {
            get
            {
                return this._hideOscillSetings;
            }
            set
            {
                if (this._hideOscillSetings != value)
                {
                    this._hideOscillSetings = value;

                    RaisePropertyChanged();
                }
            }
        }

        private void LoadComtrade(string fileName)
        {
            if (Parent != null)
            {
                // With a window present, the load is queued on its dispatcher with BeginInvoke and
                // this method returns at once. The command therefore runs on the window's thread,
                // after the current work item.
                Parent.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The field is written directly rather than through FileName, so no
                    // PropertyChanged for FileName is raised. The file must still exist when the
                    // queued action runs.
                    this._fileName = fileName;
                    if (System.IO.File.Exists(this._fileName) && _loadComtradeFileCommand != null)
                        _loadComtradeFileCommand.Execute(fileName);
                }));
                return;
            }

            // Without a window there is no dispatcher, so the load runs on the calling thread.
            this._fileName = fileName;
            if (System.IO.File.Exists(this._fileName) && _loadComtradeFileCommand != null)
                _loadComtradeFileCommand.Execute(fileName);

        }

        #endregion

        #region Overrides

        /// <summary>
        /// Sets or gets the <see cref="Parent"/> of view model.
        /// </summary>
        public View.MainWindow Parent
        {
            get
            {
                // Casts the base window. Reading this property throws InvalidCastException if the
                // base holds a window of another type.
                return (View.MainWindow)base.Parent;
            }
            set
            {
                // The check compares against the cast value, so a window of the wrong type already
                // fails here before it is stored.
                if (Parent != value)
                {
                    base.Parent = value;

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the retom program is running.
        /// </summary>
        public bool IsRetomRunning
        {
            get
            {
                return base.IsRetomRunning;
            }
            set
            {
                if (IsRetomRunning != value)
                {
                    base.IsRetomRunning = value;

                    // IsEnabled is derived from this flag, so its change is raised too. Bindings
                    // on the settings panel update together with the running state.
                    RaisePropertyChanged("IsEnabled");
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Defines whether the settings panel is enabled.<remarks> if the program is running - it's returned false.</remarks>
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // The settings panel is editable only while no program is running.
                return !IsRetomRunning;
            }
        }

        ///<inheritdoc/>
        protected override void OnOscilloscopeTriggerFire(Retom sender, string oscill_path)
        {
            // The event handler returns at once. The load is handed to a pool thread and then
            // passed through the base Invoke helper, which in turn calls LoadComtrade, and that
            // posts to the dispatcher when a window exists.
            ThreadPool.QueueUserWorkItem(new WaitCallback((p) =>
            {
                Invoke(new Action(() => { LoadComtrade(oscill_path); }));
            }));

        }

        ///<inheritdoc/>
        public override bool HardwareSettings()
        {
            // Passes the running state, opens the Oscillograph tab, and passes true as the third
            // argument.
            return base.HardwareSettings(IsRetomRunning, RetomConfigTabContent.Oscillograph, true);
        }

        /// <summary>
        /// Called automatically when new retom program was activated
        /// </summary>
        /// <param name="programmUID">Id of program activated</param>
        protected override void OnServerBusy(int programmUID)
        {
            // The integer id is cast to the enum, so an id with no matching member just fails the
            // comparison. For the oscilloscope program, triggering is allowed and the sampling
            // rate is reset to 10000 Hz, which overwrites any value the user set.
            if ((RetomProgrammUIDEnum)programmUID == RetomProgrammUIDEnum.Oscill)
            {
                this.IsAllowTriggering = true;
                SamplingFreq = 10000;
            }
        }

        /// <summary>
        /// Called automatically when retom program is released (stopped).
        /// </summary>
        /// <param name="programmUID">Id of program released</param>
        protected override void OnServerFree(int programmUID)
        {
            // Reacts to every program id, unlike OnServerBusy.
            this.IsAllowTriggering = false;
            // This is set explicitly because the IsAllowTriggering setter changes Triggering only
            // when the flag actually changes from true to false. If triggering was already
            // disallowed, this line still resets it.
            Triggering = OscilloscopeTriggeringEnum.NoTrigger;
        }

        ///<inheritdoc/>
        protected override void OnRetomEvent(Object sender, RetomEventArgs e)
        {
            switch (e.Signal)
            {
                // A successful init marks the device connected, allows power control and clears
                // the running flag. Signals not listed here are ignored.
                case RetomStatusEnum.InitSucces:
                    this.IsConnected = true;
                    this.CanPower = true;
                    this.IsRetomRunning = false;
                    break;
                case RetomStatusEnum.InitFailled:
                    // A failed init leaves IsRetomRunning unchanged.
                    this.IsConnected = false;
                    this.CanPower = false;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="IsAdvancedMode"/> for oscillograph mode.
        /// </summary>
        /// <remarks>
        /// Always false.
        /// </remarks>
        public bool IsAdvancedMode
        {
            get
            {
                // Reads always return false, whatever the base holds.
                return false;
            }
            set
            {
                // Because the getter is fixed at false, assigning false does nothing. Assigning
                // true stores it in the base and raises PropertyChanged, but reads still return
                // false.
                if (this.IsAdvancedMode != value)
                {
                    base.IsAdvancedMode = value;

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Starts false, and only this class or a derived class can change it.
        /// </summary>
        private bool _canStart = false;
        ///<inheritdoc/>
        public override bool CanStart
        {
            get
            {
                // Returns the backing field, which keeps its initial false until the protected
                // setter changes it.
                return _canStart;
            }
            protected set
            {
                if (_canStart != value)
                {
                    _canStart = value;

                    RaisePropertyChanged();
                }
            }
        }

        ///<inheritdoc/>
        public override bool CanDemoModeControl
        {
            get
            {
                // Demo mode control is reported as available in every state.
                return true;
            }
        }

        ///<inheritdoc/>
        protected override void OnWorkingRetomCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OnWorkingRetomCollectionChanged(sender, e);
        }

        ///<inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            var t = _retomInfo.OscillConfig.SelectedAnalogInputList;

            // A running or suspended thread is stopped before it is disposed. The base is disposed
            // last, after the thread is released.
            if (_oscilThread != null)
            {
                if (_oscilThread.IsRunning || _oscilThread.IsSuspended)
                    _oscilThread.StopProcess();

                _oscilThread.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

    }
}
