/*
 * Presents a HarmonicValues model as a list of HarmonicsChannelVM children and keeps one time
 * limit in step across them. LoadFromModel builds one child per model channel, hands each the
 * time, subscribes to their Changed events and creates the Clear and SetDefault commands. Setting
 * Time always pushes it to every child as the maximum and, while IsTimeBindingToBankTime is on,
 * also as the channel time; switching the binding on pushes the current Tmax. GetMdl writes the
 * children's models back into the model's channel list, and both commands reload from a copy of
 * that model carrying null-value or default channels.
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
    public class HarmonicValuesVM : BaseVM
    {
        #region Fields
        RelayCommand _clearCommand;
        RelayCommand _setDefaultCommand;

        /// <summary>
        /// -1 means no time has been given yet; it is changed by the Time setter or by
        /// LoadFromModel.
        /// </summary>
        double _time;
        /// <summary>
        /// _channels and _mdl are public fields; assigning them directly skips the Channels and Mdl
        /// notifications.
        /// </summary>
        public List<HarmonicsChannelVM> _channels;
        public HarmonicValues _mdl;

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
        public HarmonicValuesVM()
        {
            _time = -1;
        }
        #endregion CTOR

        #region  Properties
        int index;
        public int Index
        {
            get { return index; }
            set
            {
                if (index != value)
                {
                    index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }
        string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        public double Time
        {
            get
            {
                return _time;
            }
            set
            {
                if (_time != value)
                {
                    // Example: with the binding off, Time 2.5 sets Tmax to 2.5 and calls
                    // SetTmax(2.5) on every child; with it on, each child also gets SetTime(2.5).
                    _time = value;

                    //for constant harmonics install time and TMax == value for all channels
                    SetTmaxForAllChannels(_time);

                    if (IsTimeBindingToBankTime) SetTimeForAllChannels(_time);
                    RaisePropertyChanged("Time");
                }
            }
        }
        double tMax;
        public double Tmax
        {
            get { return tMax; }
            set
            {
                if (tMax != value)
                {
                    tMax = value;
                    RaisePropertyChanged("Tmax");
                }
            }
        }
        public void SetTimeForAllChannels(double time)
        {
            // Before LoadFromModel, or with a model that has no channels, this does nothing.
            if (_channels == null || _channels.Count < 1) return;

            foreach (HarmonicsChannelVM ch in _channels)
                ch.SetTime(time);
        }
        public void SetTmaxForAllChannels(double tMax)
        {
            // Tmax is updated even when there are no children.
            Tmax = tMax;
            if (_channels == null || _channels.Count < 1) return;

            foreach (HarmonicsChannelVM ch in _channels)
                ch.SetTmax(tMax);
        }

        public bool IsTimeBindingToBankTime
        {
            // Kept in the model, so _mdl must be loaded before this is read or set.
            get { return _mdl.IsTimeBindingToBankTime; }
            set
            {
                if (IsTimeBindingToBankTime != value)
                {
                    _mdl.IsTimeBindingToBankTime = value;
                    // Only switching on pushes values: every child gets the current Tmax as both
                    // time and limit, then OnChanged fires. Switching off just stores the flag and
                    // raises no OnChanged.
                    if (_mdl.IsTimeBindingToBankTime)
                    {
                        SetTimeForAllChannels(Tmax);
                        SetTmaxForAllChannels(Tmax);
                        OnChanged(this, null); 
                    }
                    RaisePropertyChanged("IsTimeBindingToBankTime");
                }
            }

        }
        public List<HarmonicsChannelVM> Channels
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
        public HarmonicValues Mdl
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
        public HarmonicValues GetMdl
        {
            get 
            {
                // Every read rebuilds Mdl.Channels from the children in list order, replacing
                // whatever the list held; Channels has to be loaded or the loop throws.
                Mdl.Channels.Clear();
                foreach (HarmonicsChannelVM vm in Channels) Mdl.Channels.Add(vm.GetMdl);
                return Mdl; 
            }
        }
        #endregion  Properties
        #region Methods

        public void LoadFromModel(HarmonicValues mdl, double time = -1.0)
        {
            // Any exception is logged and swallowed, leaving the fields assigned so far, such as a
            // partly filled channel list.
            try 
            {
                _mdl = mdl;
                // Written to the field, so the Time setter's pushes do not run; each child gets
                // the time through its own LoadFromModel instead. A time of 0 or less leaves Tmax
                // at its previous value.
                _time = time;
                _channels = new List<HarmonicsChannelVM>();

                HarmonicsChannelVM vm;
                foreach (HarmonicsChannel m in mdl.Channels)
                {
                    vm = new HarmonicsChannelVM();
                    if (vm != null)
                    {
                        vm.LoadFromModel(m, time);
                        vm.Changed += new EventHandler(OnChanged);
                        _channels.Add(vm);
                    }
                }
                //задаем максимальное время для гармоник:
                if (time > 0) Tmax = time;

                RaisePropertyChanged("Channels");
                // The commands are stored in fields, so no ClearCommand or SetDefaultCommand
                // notification is raised, and both are null before the first load.
                AssotiateCommands();
            }
            catch (Exception ex) { RetBase.Log.Logging.LogWriteException(ex); }
        }
        void AssotiateCommands()
        {
            _clearCommand = new RelayCommand(param => this.OnClear(param));
            _setDefaultCommand = new RelayCommand(param => this.OnSetDefaultCommand(param));
        }

        /// <summary>
        /// Задаем имя соотв. виртуального выхода в случа изменения имени выхода в блоке в плоском представлении
        /// </summary>
        /// <param name="vCh"></param>
        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            try
            {
                // Matches by position: the output's place in Retom.VirtualAnalogOutputChanels
                // picks the child, and a result outside the list throws and is logged.
                _channels[_mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh)].Name = vCh.Name;
            }
            catch (Exception ex) { RetBase.Log.Logging.LogWriteException(ex); }
        }
        #endregion Methods

        #region Commands
        void OnClear(object param)
        {
            // Acts only when the parameter is a HarmonicValuesVM; reading its GetMdl first writes
            // that object's children back into its model.
            HarmonicValuesVM vm = param as HarmonicValuesVM;
            if (vm == null) return;

            // Builds a new HarmonicValues from the parameter's model, which then replaces this
            // object's model on reload.
            HarmonicValues m = new HarmonicValues(vm.GetMdl);
            m.Channels = m.NullValueChannels;
            // Reloads with the current time, so _time and Tmax keep their values.
            LoadFromModel(m, _time);
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }
        void OnSetDefaultCommand(object param)
        {
            HarmonicValuesVM vm = param as HarmonicValuesVM;
            if (vm == null) return;

            HarmonicValues m = new HarmonicValues(vm.GetMdl);
            // Same path as OnClear, with the default channels in place of the null-value ones.
            m.Channels = m.DefaultChannels;
            LoadFromModel(m, _time);
            RaisePropertyChanged("Channels");
            OnChanged(this, null);
        }
       
        #endregion
    }
}
