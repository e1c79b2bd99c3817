/*
 * Two view-models bind COMTRADE analog settings to a UI. ComtradeAnalogValuesVM builds one
 * ComtradeAnalogChannelVM per model channel, and each channel VM builds one ComtradeAnalogRecordVM
 * per model record. Edits flow down by writing through to the model objects. Change events flow
 * up: record VMs' Changed goes to the channel's OnChanged, channel VMs' Changed goes to the values
 * VM's OnChanged, and both recompute the RMS and peak display from the model. One FileRecordName
 * collection is passed from the values VM to every channel and record VM.
 */
namespace Sequencer.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using RetBase.Log;
    using QuaneDor.Info;
    using QuaneDor.Info.Base;
    using Model;
    using Sequencer.Helpers;
    using Sequencer.Core;

    /// <summary>
    /// Sequencer.ComtradeAnalogChannel view-model
    /// </summary>
    public class ComtradeAnalogChannelVM : BaseVM
    {
        /// <summary>
        /// Mirror of the model's IsEnabled, filled on load; the setter writes both this field and
        /// the model.
        /// </summary>
        private bool _isEnabled;

        private string _name;

        /// <summary>
        /// Channel model that every setter and command writes through to; it is null until
        /// LoadFromModel or Mdl sets it.
        /// </summary>
        private ComtradeAnalogChannel _mdl;

        /// <summary>
        /// Record VMs kept in the same order as the model's Records; LoadRecordsFromModel refills
        /// this same collection object instead of replacing it.
        /// </summary>
        private ObservableCollection<ComtradeAnalogRecordVM> _records;

        /// <summary>
        /// Position of the selected record in Records, or -1 when nothing is selected.
        /// </summary>
        private int _selectedIndex;

        private ComtradeAnalogRecordVM _selectedRecord;

        private RelayCommand addRecord;

        private RelayCommand delRecord;

        private RelayCommand delAllRecords;

        /// <summary>
        /// rmsValue and maxPeakValue are display copies of the model's RMS and MaxPeakValue,
        /// refreshed by ResetRMSValues; negative model values show as 0.
        /// </summary>
        private double rmsValue;

        private double maxPeakValue;

        /// <summary>
        /// Cleared by RecalcMaxValue when the peak reaches the limit computed there.
        /// </summary>
        private bool isValid;

        /// <summary>
        /// Shared with the owning values VM and handed to each record VM on load, so all of them
        /// read the same names.
        /// </summary>
        private ObservableCollection<FileRecordName> recordNames;

        public RelayCommand AddRecord
        {
            get
            {
                return this.addRecord;
            }
            set
            {
                if (this.addRecord != value)
                {
                    this.addRecord = value;
                    this.RaisePropertyChanged("AddRecord");
                }
            }
        }

        public RelayCommand DelRecord
        {
            get
            {
                return this.delRecord;
            }
            set
            {
                if (this.delRecord != value)
                {
                    this.delRecord = value;
                    this.RaisePropertyChanged("DelRecord");
                }
            }
        }

        public RelayCommand DelAllRecords
        {
            get
            {
                return this.delAllRecords;
            }
            set
            {
                if (this.delAllRecords != value)
                {
                    this.delAllRecords = value;
                    this.RaisePropertyChanged("DelAllRecords");
                }
            }
        }

        /// <summary>
        /// Only stores the shared names; the model, records and commands come later from
        /// LoadFromModel.
        /// </summary>
        public ComtradeAnalogChannelVM(ObservableCollection<FileRecordName> recordNames)
        {
            this.RecordNames = recordNames;
            this.RMSValue = 0;            
            this.MaxPeakValue = 0;
            this.IsValid = true;
        }

        #region Public properties
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    // Writes through to the model and then runs OnChanged, so the peak and RMS
                    // display is recomputed; _mdl must already be set.
                    _mdl.IsEnabled = value;
                    OnChanged(this, null);
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Unlike IsEnabled, a rename updates the model but does not run OnChanged.
                    _mdl.Name = value;

                    this.RaisePropertyChanged("Name");
                }
            }
        }

        public double RMSValue
        {
            get
            {
                return this.rmsValue;
            }

            set
            {
                if (this.rmsValue != value)
                {
                    this.rmsValue = value;
                    this.RaisePropertyChanged("RMSValue");
                }
            }
        }

        public double MaxPeakValue
        {
            get
            {
                return this.maxPeakValue;
            }

            set
            {
                if (this.maxPeakValue != value)
                {
                    this.maxPeakValue = value;
                    this.RaisePropertyChanged("MaxPeakValue");
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }

            set
            {
                if (this.isValid != value)
                {
                    this.isValid = value;
                    this.RaisePropertyChanged("IsValid");
                }
            }
        }

        public ComtradeAnalogChannel Mdl
        {
            get
            {
                return _mdl;
            }

            // Replacing the model here neither reloads the records nor refreshes IsEnabled and
            // Name; LoadFromModel does that.
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        public ComtradeAnalogChannel GetMdl
        {
            get {
                return _mdl;
            }
        }

        public ObservableCollection<FileRecordName> RecordNames
        {
            get
            {
                return this.recordNames;
            }

            set
            {
                if (this.recordNames != value)
                {
                    this.recordNames = value;
                    this.RaisePropertyChanged("RecordNames");
                }
            }
        }

        public ObservableCollection<ComtradeAnalogRecordVM> Records
        {
            get
            {
                return _records;
            }

            set
            {
                if (_records != value)
                {
                    _records = value;
                    RaisePropertyChanged("Records");
                    RaisePropertyChanged("Records");
                }
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }

            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        public ComtradeAnalogRecordVM SelectedRecord
        {
            get
            {
                return _selectedRecord;
            }

            set
            {
                if ((_selectedRecord != value) &&                 
                    (_selectedRecord != value))
                {
                    _selectedRecord = value;
                    // Raised before the index is updated. SelectedRecord is raised after the index
                    // is updated, for both a cleared and a non-null selection.
                    RaisePropertyChanged("IsEnabledDelRecord");                   

                    // A cleared selection always maps to index -1.
                    if (_selectedRecord == null)
                    {
                        this.SelectedIndex = -1;
                        RaisePropertyChanged("SelectedRecord");
                    }
                    else
                    {
                        // IndexOf returns -1 when the record is not in Records, so the index can
                        // be -1 even with a non-null selection.
                        this.SelectedIndex = Records.IndexOf(_selectedRecord);
                        RaisePropertyChanged("SelectedRecord");
                    }
                }
            }
        }

        public bool IsEnabledAddRecord
        {
            get
            {
                // Adding needs a model with at least one loaded file; otherwise the add button is
                // disabled.
                if ((_mdl == null) || (_mdl.Files == null) || 
                    (_mdl.Files.Where(fl => fl.IsFileLoad).Count() < 1))
                {
                    return false;
                }

                // With files loaded, adding stays enabled while the count is below
                // cstComtradeRecordsMaxNum; if that constant were 4, the fourth record would
                // disable it.
                return (Records.Count < Constants.cstComtradeRecordsMaxNum);
            }
        }

        public bool IsEnabledDelRecord
        {
            get
            {
                // Deleting one record needs at least one record and a current selection.
                return ((this.Records.Count > 0) && (_selectedRecord != null));
            }
        }

        public bool IsEnabledDelAllRecords
        {
            get
            {
                return this.Records.Count > 0;
            }
        }
        #endregion Public properties

        /// <summary>
        /// Called after every rebuild of Records. It refreshes the three button states and the
        /// Records binding, then runs OnChanged so the peak and RMS display follows the new record
        /// set.
        /// </summary>
        private void OnRecordsCollectionChanged()
        {
            this.RaisePropertyChanged("IsEnabledAddRecord");
            this.RaisePropertyChanged("IsEnabledDelRecord");
            this.RaisePropertyChanged("IsEnabledDelAllRecords");
            this.RaisePropertyChanged("Records");
            this.OnChanged(this, null);
        }

        /// <summary>
        /// Creates new command objects each time; as each differs from the old one, its setter
        /// raises the property and bound buttons pick it up.
        /// </summary>
        private void AssotiateCommands()
        {
            this.AddRecord = new RelayCommand(this.OnAddRecord);
            this.DelRecord = new RelayCommand(this.OnDelRecord);
            this.DelAllRecords = new RelayCommand(this.OnDelAllRecords);
        }

        /// <summary>
        /// Rebuilds the record VMs from _mdl.Records and leaves the selection alone; the collection
        /// object is reused once it exists.
        /// </summary>
        public void LoadRecordsFromModel()
        {
            try
            {
                // _records is written directly, so no Records change is raised until
                // OnRecordsCollectionChanged runs.
                if (_records == null)
                {
                    _records = new ObservableCollection<ComtradeAnalogRecordVM>();
                }
                else 
                {
                    _records.Clear();
                }

                // A null or empty model list leaves Records empty.
                if ((_mdl.Records != null) && (_mdl.Records.Count > 0))
                {
                    foreach (ComtradeAnalogRecord mdl in _mdl.Records)
                    {
                        ComtradeAnalogRecordVM vm = new ComtradeAnalogRecordVM();
                        if (vm != null)
                        {
                            // Each record VM gets the shared names before it loads, and its
                            // Changed event is routed to this channel's OnChanged.
                            vm.RecordNames = this.RecordNames;
                            vm.LoadFromModel(mdl);
                            vm.Changed += OnChanged;
                            _records.Add(vm);
                        }
                    }
                }

                OnRecordsCollectionChanged();
            }
            catch (Exception ex)
            {
                // Any failure, such as a null _mdl, is logged and leaves Records empty; the
                // collection already exists at that point, so Clear can run.
                Logging.LogWriteException(ex);
                _records.Clear();
            }
        }

        #region Public methods

        /// <summary>
        /// Stores the model and copies IsEnabled and Name into the fields without notifications,
        /// then rebuilds the records and creates the commands. The first record becomes the
        /// selection only through the field, so SelectedIndex keeps its value, which is 0 on a new
        /// VM and matches Records[0].
        /// </summary>
        public void LoadFromModel(ComtradeAnalogChannel mdl)
        {
            _mdl = mdl;
            // mdl must be non-null; it is dereferenced here without a check.
            _isEnabled = mdl.IsEnabled;
            _name = mdl.Name;
            LoadRecordsFromModel();

            if (Records.Count > 0)
            {
                _selectedRecord = Records[0];
            }

            AssotiateCommands();            
        }

        public override string ToString()
        {
            return string.Format("Name={0}", Name);
        }

        /// <summary>
        /// Runs for this VM's own edits and for every record VM's Changed event: the base handling
        /// runs first, then the peak and RMS display is reread from the model.
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            base.OnChanged(sender, e);
            this.ResetRMSValues();
        }

        /// <summary>
        /// Copies the model's MaxPeakValue, showing 0 when there is no model or the value is
        /// negative, and then sets IsValid. IsValid is true when there is no usable peak or no
        /// ChInfo; otherwise the peak must be strictly below ChInfo[0].Magnitude.Max times
        /// Constants.cstSqrt2. Example: if that product is 10, a peak of 9.9 is valid and 10 is
        /// not.
        /// </summary>
        public void RecalcMaxValue()
        {
            this.MaxPeakValue = ((this._mdl != null) && (this._mdl.MaxPeakValue >= 0)) ? this._mdl.MaxPeakValue : 0;

            this.IsValid = ((this._mdl == null) || this._mdl.MaxPeakValue < 0) ||
                            (this._mdl.ChInfo == null) ||
                            (this.MaxPeakValue < _mdl.ChInfo[0].Magnitude.Max * Constants.cstSqrt2);
        }

        public void RecalcRMSValue()
        {
            // The model's RMS is used as it is; a negative value or a missing model shows as 0.
            this.RMSValue = ((this._mdl != null) && (this._mdl.RMS >= 0)) ? this._mdl.RMS : 0;
        }

        /// <summary>
        /// Peak first, then RMS; both only read values the model already holds.
        /// </summary>
        public void ResetRMSValues()
        {
            this.RecalcMaxValue();
            this.RecalcRMSValue();
        }

        /// <summary>
        /// The command parameter may be a BankVM. The new record is enabled, gets the channel's
        /// Files, is appended to the model's Records, and then every record VM is rebuilt. Failures
        /// are logged, not rethrown.
        /// </summary>
        private void OnAddRecord(object param)
        {
            try
            {
                BankVM bank = param as BankVM;
                double mdlTime = 0;
                if(bank != null)
                {
                    mdlTime = bank.Time;
                }
                AnalogChannel vch = new AnalogChannel(_mdl.Index, _mdl.Type, _mdl.Phase);
                ComtradeAnalogRecord record = new ComtradeAnalogRecord();
                record.IsEnabled = true;
                if ((record != null) && (_mdl != null) && (_mdl.Records != null))
                {

                    record.Files = _mdl.Files;
                    _mdl.Records.Add(record);
                    LoadRecordsFromModel();
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }            
        }

        /// <summary>
        /// Removes the selected record's model from the channel and rebuilds Records. It then
        /// selects the record now at the old position, or the one before it when the last record
        /// was removed.
        /// </summary>
        private void OnDelRecord(object param)
        {
            if (_selectedRecord == null) 
            {
                return;
            }

            if ((_mdl == null) || (_mdl.Records == null) || (_mdl.Records.Count < 0))
            {
                return;
            }

            int index = this.SelectedIndex;
            ComtradeAnalogRecord record = _selectedRecord.Mdl;
            if (record == null)
            {
                return;
            }

            _mdl.Records.Remove(record);
            this.LoadRecordsFromModel();
            // Example: deleting index 2 of 3 leaves 2 records, so 2 < 2 fails and index 1 is
            // chosen; deleting the only record gives 0 - 1 = -1 and clears the selection.
            this.SelectedIndex = index < this.Records.Count ? index : index - 1;
            if (this.SelectedIndex != -1)
            {
                // Going through SelectedRecord derives SelectedIndex again from the rebuilt
                // collection and raises the selection changes.
                this.SelectedRecord = this.Records[SelectedIndex];
            }
            else 
            {
                this.SelectedRecord = null;
            }
        }

        /// <summary>
        /// Empties the model's records and rebuilds the now empty Records. When a record was
        /// selected, the selection is cleared, which also sets SelectedIndex to -1.
        /// </summary>
        private void OnDelAllRecords(object param)
        {
            if ((_mdl == null) || (_mdl.Records == null) || (_mdl.Records.Count < 0))
            {
                return;
            }

            _mdl.Records.Clear();
            LoadRecordsFromModel();
            this.SelectedRecord = null;
        }
        #endregion Public methods
    }

    /// <summary>
    /// Sequencer.ComtradeAnalogValues view-model
    /// </summary>
    public class ComtradeAnalogValuesVM : BaseVM
    {        
        /// <summary>
        /// Values model, set by LoadFromModel; the reset methods and the output-rename handler need
        /// it non-null.
        /// </summary>
        private ComtradeAnalogValues _mdl;

        /// <summary>
        /// Shared names collection passed to every channel VM built here.
        /// </summary>
        private ObservableCollection<FileRecordName> _recordNames;

        private RelayCommand resetCommand;

        private RelayCommand setDefaultCommand;

        /// <summary>
        /// Files collection supplied by the owner; it is only stored and exposed in this class.
        /// </summary>
        private ObservableCollection<ComtradeFileSettingsVM> files;

        private ObservableCollection<ComtradeAnalogChannelVM> channels;

        public RelayCommand ResetCommand
        {
            get
            {
                return this.resetCommand;
            }
            set
            {
                if (this.resetCommand != value)
                {
                    this.resetCommand = value;
                    this.RaisePropertyChanged("ResetCommand");
                }
            }
        }

        public RelayCommand SetDefaultCommand
        {
            get
            {
                return this.setDefaultCommand;
            }
            set
            {
                if (this.setDefaultCommand != value)
                {
                    this.setDefaultCommand = value;
                    this.RaisePropertyChanged("SetDefaultCommand");
                }
            }
        }

        /// <summary>
        /// Stores the caller's collections and starts with an empty Channels; LoadFromModel fills
        /// it.
        /// </summary>
        public ComtradeAnalogValuesVM(ObservableCollection<ComtradeFileSettingsVM> files, ObservableCollection<FileRecordName> recordNames)
        {
           
            this.Files = files;
            _recordNames = recordNames;                 
            this.Channels = new ObservableCollection<ComtradeAnalogChannelVM>();
            
        }

        #region Public properties

        public ComtradeAnalogValues Mdl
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

        public ComtradeAnalogValues GetMdl
        {
            get
            {
                return _mdl;
            }
        }

        public ObservableCollection<ComtradeFileSettingsVM> Files
        {
            get
            {
                return this.files;
            }

            set
            {
                if (this.files != value)
                {
                    this.files = value;
                    this.RaisePropertyChanged("Files");
                }
            }
        }


        public ObservableCollection<FileRecordName> RecordNames
        {
            get
            {
                return _recordNames;
            }
            set
            {
                if (_recordNames != value)
                {
                    _recordNames = value;
                    RaisePropertyChanged("RecordNames");
                }
            }
        }

        public ObservableCollection<ComtradeAnalogChannelVM> Channels
        {
            get
            {
                return channels;
            }

            set
            {
                if (channels != value)
                {
                    channels = value;
                    RaisePropertyChanged("Channels");
                }
            }
        }
        #endregion Public properties

        /// <summary>
        /// Builds one channel VM per model channel, in model order, and replaces Channels with a
        /// new collection, so bindings follow the Channels change rather than item events. Each
        /// channel's Changed event is routed to this VM's OnChanged.
        /// </summary>
        private void LoadChannelsFromModel(ComtradeAnalogValues mdl)
        {
            List<ComtradeAnalogChannelVM> lsvm = new List<ComtradeAnalogChannelVM>();
            foreach (ComtradeAnalogChannel chMdl in mdl.Channels)
            {
                ComtradeAnalogChannelVM vm = new ComtradeAnalogChannelVM(_recordNames);
                if (vm != null)
                {
                    vm.LoadFromModel(chMdl);
                    vm.Changed += OnChanged;
                    lsvm.Add(vm);
                }
            }

            this.Channels = new ObservableCollection<ComtradeAnalogChannelVM>(lsvm);
        }

        #region Public methods

        /// <summary>
        /// The model is stored first, then the channels are built, then the commands are created.
        /// </summary>
        public void LoadFromModel(ComtradeAnalogValues mdl)
        {
            _mdl = mdl;
            this.LoadChannelsFromModel(mdl);

            this.RaisePropertyChanged("Channels");
            this.AssotiateCommands();
        }

        private void AssotiateCommands()
        {
            this.ResetCommand = new RelayCommand(this.OnReset);
            this.SetDefaultCommand = new RelayCommand(this.OnDefault);
        }

        /// <summary>
        /// Lets the model reset its channels and rebuilds every channel VM from the result. It then
        /// runs OnChanged, so every new channel's peak and RMS display is recomputed.
        /// </summary>
        public void ResetValues()
        {
            _mdl.ResetChannels();
            LoadChannelsFromModel(_mdl);
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }

        /// <summary>
        /// Same flow as ResetValues, except that the model resets its record indexes instead of its
        /// channels.
        /// </summary>
        public void ResetRecords()
        {
            _mdl.ResetRecordIndexes();
            LoadChannelsFromModel(_mdl);
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }

        /// <summary>
        /// Does nothing when there are no channels; otherwise each channel rereads RMS and peak
        /// from its own model.
        /// </summary>
        public void ResetRMSValues()
        {
            if ((this.Channels == null) || (this.Channels.Count < 1))
            {
                return;
            }

            foreach (ComtradeAnalogChannelVM vm in this.Channels)
            {
                vm.ResetRMSValues();
            }              
        }
    
        /// <summary>
        /// Reached by this VM's resets and by any channel's Changed event; after the base handling,
        /// every channel is recomputed, not just the sender.
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            base.OnChanged(sender, e);
            this.ResetRMSValues();
        }
        #endregion Public methods

        #region Event handlers

        /// <summary>
        /// Acts only when the command parameter is a ComtradeAnalogValuesVM; any such instance
        /// passes, and this VM is the one that gets reset.
        /// </summary>
        private void OnReset(object param)
        {
			ComtradeAnalogValuesVM vm = param as ComtradeAnalogValuesVM;
			if (vm == null) 
			{
				return;
			}

            ResetValues();
        }

        private void OnDefault(object param)
        {
            var count = 0;
            count++;

        }

        #endregion Event handlers

        /// <summary>
        /// Copies a renamed output's Name onto the channel VM at the same position in
        /// _mdl.Retom.VirtualAnalogOutputChanels, which relies on Channels keeping that list's
        /// order. The Name setter writes it through to the channel model. An output missing from
        /// the list gives index -1, and the indexing exception is logged like any other failure.
        /// </summary>
        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            try
            {
                int i = _mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh);
                Channels[i].Name = vCh.Name;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }
    }
}
