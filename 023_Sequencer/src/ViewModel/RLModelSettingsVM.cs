/*
 * Keeps a list of analog channel view models in step with an RL model settings object. Edits in
 * the nested SettingsVM make the model recompute its channels, and the results are copied into the
 * channel view models, followed by RMS and peak values. LoadFromModel must run before the settings
 * raise events, because the change handler reads Mdl and its Account without a null check. Channel
 * view models are paired with model channels by list position, and every copy step stops if the
 * two counts differ.
 */
using Sequencer.Core;
using Sequencer.Model;
using Sequencer.ViewModel.RLModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Класс определяет RLModelSettings для расчета RL-модели, параметров выходных каналов и возможности их редактирования
    /// </summary>
    public class RLModelSettingsVM : BaseVM
    {
        #region Constructors

        public RLModelSettingsVM()
            : base()
        {
            // Runs after the base constructor has loaded the language dictionary, so LoadFromModel
            // always finds _settings created.
            InitializeValues();
        }

        #endregion

        #region variables

        private RLModelSettings _mdl;
        private List<AnalogChannelVM> _channels;
        private SettingsVM _settings;

        #endregion

        #region Properties

        /// <summary>
        /// Модель
        /// </summary>
        public RLModelSettings Mdl
        {
            get
            {
                return _mdl;
            }
            set
            {
                if (!(this._mdl == value))
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        public RLModelSettings GetMdl
        {
            get
            {
                return _mdl;
            }
        }

        /// <summary>
        /// Настройки
        /// </summary>
        public SettingsVM Settings
        {
            get { return _settings; }
            set
            {
                if (_settings != value)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }

        /// <summary>
        /// Список значений для каждого выходного канала
        /// </summary>
        public List<AnalogChannelVM> Channels
        {
            get
            {
                return _channels;
            }
            set
            {
                if (_channels != value)
                {
                    _channels = value;
                    RaisePropertyChanged("Channels");
                }
            }
        }

        #endregion

        #region Additional functions

        private void InitializeValues()
        {
            Settings = new SettingsVM();
            // Both ChangedTime and Changed on the settings lead to the same recalculation.
            Settings.ChangedTime += OnSettingsChanged;
            Settings.Changed += OnSettingsChanged;
        }

        public void LoadFromModel(RLModelSettings mdl)
        {
            // Assigned through the field, so loading raises no PropertyChanged for Mdl.
            _mdl = mdl;

            // Only Changed is detached while the settings load, so filling them in does not run
            // OnSettingsChanged through that event; ChangedTime stays attached.
            _settings.Changed -= OnSettingsChanged;
            Settings.LoadFromModel(mdl.Settings);
            _settings.Changed += OnSettingsChanged;

            this._channels = new List<AnalogChannelVM>();
            foreach (var ch in mdl.Channels)
            {
                var tCh = new AnalogChannelVM();
                if (tCh != null)
                {
                    tCh.LoadFromModel(ch);
                    _channels.Add(tCh);
                }
            }
            // One recalculation once both lists exist fills the new channel view models with
            // model-computed Amp, Angle and Freq.
            this.CalcAndSetChannelValues();

            RaisePropertyChanged("Channels");
        }

        protected void OnSettingsChanged(object sender, EventArgs e)
        {
            CalcAndSetChannelValues();

            // Tooltip built from the model's E1 and E2: magnitudes with two and three decimals,
            // phases converted by Account.RtoG.
            Settings.E1E2ToolTip = string.Format("E1={0:0.00}В, φ={1:0.00}°\nE2={2:0.000}В, φ={3:0.00}°",
                Mdl.Account.E1.Magnitude, Account.RtoG(Mdl.Account.E1.Phase), Mdl.Account.E2.Magnitude, Account.RtoG(Mdl.Account.E2.Phase));

            // Changed is raised before RMS values are copied, so listeners run while channel RMS,
            // peak and IsValid still hold their previous values.
            OnChanged(this, null);
            ResetRMSValues();
        }

        private void CalcAndSetChannelValues()
        {
            try
            {
                if (Mdl == null)
                {
                    return;
                }
                // The model recalculates its own channel values first; the view models only mirror
                // them afterwards.
                Mdl.AccountAndSetChannelValues();
                // Channels are paired by position, so a count mismatch skips the copy but keeps
                // the model's recalculated values.
                if (_channels == null || _mdl.Channels == null || _channels.Count != _mdl.Channels.Count)
                {
                    return;
                }

                for (int i = 0; i < _channels.Count; i++)
                {
                    _channels[i].Amp = _mdl.Channels[i].Amp;
                    _channels[i].RaisePropertyChanged("Amp");
                    _channels[i].Angle = Account.RtoG(_mdl.Channels[i].Angle);
                    _channels[i].RaisePropertyChanged("Angle");
                    _channels[i].Freq = _mdl.Channels[i].Freq;
                    _channels[i].RaisePropertyChanged("Freq");
                }
            }
            catch (Exception exc)
            {
                // Any failure is logged and swallowed, so callers never see an exception from the
                // recalculation.
                RetBase.Log.Logging.LogWriteException(exc);
            }
        }

        public void ResetRMSValues()
        {
            if (_mdl == null || _channels == null || _mdl.Channels == null || _channels.Count != _mdl.Channels.Count)
            {
                return;
            }
            for (int i = 0; i < _channels.Count; i++)
            {
                _channels[i].RMSValue = _mdl.Channels[i].RMS;
                _channels[i].MaxPeakValue = _mdl.Channels[i].MaxPeakValue;
                // A channel is valid only while its peak stays strictly below its magnitude
                // maximum times Constants.cstSqrt2; a peak equal to that product is invalid.
                _channels[i].IsValid = _mdl.Channels[i].MaxPeakValue < _mdl.Channels[i].ChInfo.Magnitude.Max * Constants.cstSqrt2;
            }
        }

        public void ResetAnalogChannelNamesFromRetom(QuaneDor.Info.VirtualAnalogOutputInfo vCh)
        {
            try
            {
                // The virtual channel's position in the retom's output list is matched against
                // each view model's Index; a vCh not in that list gives -1, which matches no
                // channel unless one has Index -1.
                var chLst = _channels.Where(ch => ch.Index == _mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                if (chLst.Count > 0)
                {
                    chLst.First().Name = vCh.Name;
                }
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
            }
        }

        #endregion
    }
}
