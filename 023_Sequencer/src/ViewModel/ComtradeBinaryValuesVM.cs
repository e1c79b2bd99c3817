/*
 * Holds the discrete outputs of a ComtradeBinaryValues model as a collection of
 * ComtradeBinaryChannelVM children, all sharing the one record list given to the constructor.
 * LoadFromModel stores the model, rebuilds the children and creates ResetCommand, and every
 * child's Changed event is routed to this object's OnChanged. ResetRecords clears the model's
 * record choices and rebuilds the children so they show it. ResetBinaryChannelNamesFromRetom
 * copies the new name of a virtual output onto the matching child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using QuaneDor;
using QuaneDor.Info;

using Sequencer.Model;
using Sequencer.Core;
using Sequencer.Helpers;


namespace Sequencer.ViewModel
{
    /// <summary>
    /// ViewModel для дискретных сигналов режима Comtrade
    /// </summary>
    public class ComtradeBinaryValuesVM : BaseVM
    {
        #region Fields
        ComtradeBinaryValues _mdl;
        RelayCommand _resetCommand;
        ObservableCollection<ComtradeFileSettingsVM> _files;
        ObservableCollection<ComtradeBinaryChannelVM> _channels;
        ObservableCollection<FileRecordName> _recordNames;

        
        #endregion Fields

        public RelayCommand ResetCommand
        {
            get { return _resetCommand; }
            set
            {
                if (_resetCommand != value)
                {
                    _resetCommand = value;
                    RaisePropertyChanged("ResetCommand");
                }
            }
        }

        #region CTOR
        /// <summary>
        /// конструтор для виртуальных значений
        /// </summary>
        public ComtradeBinaryValuesVM(ObservableCollection<ComtradeFileSettingsVM> files, ObservableCollection<FileRecordName> recordNames)
        {
            this.Files = files;
            // RecordNames has no setter, so this list stays fixed for the object's lifetime and
            // each child built later receives this same reference.
            this._recordNames = recordNames;
        }
        #endregion CTOR

        #region  Properties
        public ComtradeBinaryValues Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        public ComtradeBinaryValues GetMdl
        {
            get { return _mdl; }
        }
        public ObservableCollection<ComtradeFileSettingsVM> Files
        {
            get { return _files; }
            set
            {
                if (_files != value)
                {
                    _files = value;
                    RaisePropertyChanged("Files");
                }
            }
        }
        public ObservableCollection<FileRecordName> RecordNames
        {
            get { return _recordNames; }
        }
        public ObservableCollection<ComtradeBinaryChannelVM> Channels
        {
            get { return _channels; }
            set
            {
                if (_channels != value)
                {
                    _channels = value;
                    RaisePropertyChanged("Channels");
                }
            }
        }
        #endregion  Properties

        #region Methods

        private void LoadChannelsFromModel(ComtradeBinaryValues mdl)
        {
            List<ComtradeBinaryChannelVM> lst = new List<ComtradeBinaryChannelVM>();
            ComtradeBinaryChannelVM vm;
            foreach (ComtradeBinaryChannel m in mdl.Channels)
            {
                vm = new ComtradeBinaryChannelVM();
                if (vm != null)
                {
                    // The list must be set before LoadFromModel: the child has no model yet, so
                    // the RecordIndex reset done by the RecordNames setter cannot touch the model,
                    // and LoadFromModel then sets the real position. In the reverse order the
                    // reset would write -1 into the model's indexes.
                    vm.RecordNames = RecordNames;       //Передаем список записей в Channel
                    vm.LoadFromModel(m);
                    // Child changes reach this object's owners through OnChanged.
                    vm.Changed += new EventHandler(OnChanged);
                    lst.Add(vm);
                }
            }
            Channels = new ObservableCollection<ComtradeBinaryChannelVM>(lst);
        }
        public void LoadFromModel(ComtradeBinaryValues mdl)
        {
            _mdl = mdl;
            LoadChannelsFromModel(mdl);
            RaisePropertyChanged("Channels");
            // The command is recreated on every load, replacing any earlier ResetCommand.
            AssotiateCommands();
        }
        void AssotiateCommands()
        {
            ResetCommand = new RelayCommand(param => this.OnReset(param));
        }
        public void ResetRecords()
        {
            // The model clears its choices first; the children are rebuilt afterwards because they
            // read the record position only in their LoadFromModel.
            _mdl.ResetRecordIndexes();
            LoadChannelsFromModel(_mdl);    //для записи данных в Channel !!!
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }
        void OnReset(object param)
        {
            // The parameter must be a ComtradeBinaryValuesVM, otherwise nothing happens; it is not
            // used further, so the reset always applies to this object.
            ComtradeBinaryValuesVM vm = param as ComtradeBinaryValuesVM;
            if (vm == null) return;

            ResetRecords();
        }
        /// <summary>
        /// Задаем имя соотв. виртуального дискретного выхода в случа изменения имени выхода в блоке в плоском представлении
        /// </summary>
        /// <param name="vCh"></param>
        public void ResetBinaryChannelNamesFromRetom(VirtualDigitalOutputInfo vCh)
        {
            try
            {
                // Relies on Channels following the order of Retom.VirtualDigitalOutputs: the
                // output's position there picks the child. A position outside Channels throws, is
                // logged, and leaves the names unchanged.
                Channels[_mdl.Retom.VirtualDigitalOutputs.IndexOf(vCh)].Name = vCh.Name;
            }
            catch (Exception ex) { RetBase.Log.Logging.LogWriteException(ex); }
        }
        #endregion Methods
    }
}
