/*
 * Presents an IndependetValues model as a list of AnalogChannelVM children that share the model's
 * channel objects. LoadFromModel builds one child per channel, routes each child's Changed event
 * to this object's OnChanged and creates the Clear and SetDefault commands; GetMdl writes the
 * children's models back in list order. The commands replace the model's channels in place with
 * null-value or default channels and then reload. ResetAnalogChannelNamesFromRetom renames the
 * child whose Index matches a virtual output's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuaneDor;
using QuaneDor.Info;

using Sequencer.Model;
using Sequencer.Helpers;


namespace Sequencer.ViewModel
{
    public class IndependetValuesVM : BaseVM
    {
        #region Fields
        RelayCommand _clearCommand;
        RelayCommand _setDefaultCommand;

        IndependetValues _mdl;
        List<AnalogChannelVM> _channels;
        #endregion Fields

        #region Properties
        public RelayCommand ClearCommand
        {
            get { return _clearCommand; }
            set
            {
                if (_clearCommand != value)
                {
                    _clearCommand = value;
                    RaisePropertyChanged("ClearCommand");
                }
            }
        }
        public RelayCommand SetDefaultCommand
        {
            get { return _setDefaultCommand; }
            set
            {
                if (_setDefaultCommand != value)
                {
                    _setDefaultCommand = value;
                    RaisePropertyChanged("SetDefaultCommand");
                }
            }
        }
        #endregion Properties
        #region CTOR
        public IndependetValuesVM()
        {
        }

        #endregion CTOR
        #region  Properties
        public IndependetValues Mdl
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
        /// <summary>
        /// Возвращает обновленную Модель
        /// </summary>
        public IndependetValues GetMdl
        {
            get
            {
                // Every read replaces _mdl.Channels, so entries added to the model's list apart
                // from the children are dropped; Channels has to be loaded first.
                _mdl.Channels.Clear();
                foreach (AnalogChannelVM se in Channels) _mdl.Channels.Add(se.GetMdl);
                return _mdl;
            }
        }
        public List<AnalogChannelVM> Channels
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
        public void LoadFromModel(IndependetValues mdl)
        {
            _mdl = mdl;
            _channels = new List<AnalogChannelVM>();
            
            AnalogChannelVM vm;
            foreach (AnalogChannel m in mdl.Channels)
            {
                vm = new AnalogChannelVM();
                if (vm != null)
                {
                    // Children take the model channels by reference, so a child's edits land
                    // directly in mdl.Channels.
                    vm.LoadFromModel(m);
                    vm.Changed += new EventHandler(OnChanged);
                    _channels.Add(vm);
                }
            }
            RaisePropertyChanged("Channels");
            // The commands are stored in fields, so no ClearCommand or SetDefaultCommand
            // notification is raised.
            AssotiateCommands();
        }
        void AssotiateCommands()
        {
            _clearCommand = new RelayCommand(param => this.OnClear(param));
            _setDefaultCommand = new RelayCommand(param => this.OnSetDefaultCommand(param));
        }
        void OnClear(object param)
        {
            // The parameter is ignored here and the current model is changed in place before
            // reloading, unlike HarmonicValuesVM, which works on a copy.
            _mdl.Channels = _mdl.NullValueChannels;
            LoadFromModel(_mdl);
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }
        void OnSetDefaultCommand(object param)
        {
            _mdl.Channels = _mdl.DefaultChannels;
            LoadFromModel(_mdl);
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }
        /// <summary>
        /// Задаем имя соотв. виртуального выхода в случа изменения имени выхода в блоке в плоском представлении
        /// </summary>
        /// <param name="vCh"></param>
        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            try
            {
                // Matches each child's Index, not its list position; e.g. an output third in the
                // Retom list renames the child with Index 2. No match leaves the names unchanged,
                // and only the first match is renamed.
                List<AnalogChannelVM> ls = _channels.Where(ch => ch.Index == _mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                if (ls.Count > 0)
                    ls.First().Name = vCh.Name;
            }
            catch (Exception ex) { RetBase.Log.Logging.LogWriteException(ex); }
        }
        #endregion Methods
    }
}
