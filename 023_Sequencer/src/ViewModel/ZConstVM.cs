/*
 * Edits the test values of a BaseZConst model and keeps analog channel view models in step with
 * the channel values the model computes. Each value setter writes to the model, re-reads the
 * cached ZMin and ZMax, then asks SetChannelValues to copy the new amplitudes and angles. If any
 * channel would exceed its maximum amplitude, the old model value is put back and the property is
 * announced again, so the bound control shows it. LoadFromModel must run before any model-backed
 * property is read or set, since they dereference _mdl directly. SetProcessParams pushes process
 * parameters into the model and resyncs the channels.
 */
using Sequencer.Core;
using Sequencer.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequencer.ViewModel
{
    public class ZConstVM : BaseVM
    {
        #region Events

        public event EventHandler FaultTypeChanged;

        protected void OnFaultTypeChanged(object sender, EventArgs e)
        {
            if (FaultTypeChanged != null)
            {
                FaultTypeChanged(sender, e);
            }
        }

        #endregion

        public ZConstVM()
        {

        }

        #region variables

        private BaseZConst _mdl;
        /// <summary>
        /// Limits copied from the model in LoadFromModel; nothing in this class recomputes them
        /// afterwards.
        /// </summary>
        protected double _iMax;
        protected double _uMax;
        /// <summary>
        /// Cached copies of the model's _zMin and _zMax, re-read after fault type and current
        /// changes, and only _zMin after voltage changes.
        /// </summary>
        private double _zMin;
        private double _zMax;
        private List<AnalogChannelVM> _channels;

        private ProcessParametersVM _procParams;
        private bool _isActiveOnePhaseFault;
        #endregion


        #region Properties

        public ProcessParametersVM ProcParams
        {
            get { return _procParams; }
            set
            {
                if (_procParams != value)
                {
                    _procParams = value;
                    RaisePropertyChanged("ProcParams");
                }
            }
        }

        public virtual BaseZConst Mdl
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

        public BaseZConst GetMdl
        {
            get
            {
                return _mdl;
            }
        }

        /// <summary>
        /// True when a model is loaded and its fault type is below 3; IsActiveOnePhaseFault is the
        /// notifying copy that the setter and LoadFromModel refresh.
        /// </summary>
        private bool IsOnePhaseFault
        {
            get
            {
                return (_mdl != null && _mdl.FaultType < 3);
            }
        }

        public bool IsActiveOnePhaseFault
        {
            get { return _isActiveOnePhaseFault; }
            set
            {
                if (_isActiveOnePhaseFault != value)
                {
                    _isActiveOnePhaseFault = value;
                    RaisePropertyChanged("IsActiveOnePhaseFault");
                }
            }
        }



        public int FaultType
        {
            get
            {
                // Read from the model's field, while the setter writes through the model's
                // FaultType property.
                return _mdl._faultType;
            }
            set
            {
                if (FaultType != value)
                {
                    var temp = _mdl._faultType;
                    _mdl.FaultType = value;
                    // Dependent values are re-read from the model right after the write and before
                    // validation, then re-read again on rollback.
                    IsActiveOnePhaseFault = IsOnePhaseFault;
                    this.ZMin = this._mdl._zMin;
                    this.ZMax = this._mdl._zMax;
                    RaisePropertyChanged("ZTestAmp");
                    // The fault type is rolled back, like the value setters, if any channel goes
                    // over its limit.
                    if (SetChannelValues())
                    {
                        // Only an accepted type raises FaultTypeChanged and Changed; a rejected
                        // one just announces the restored value.
                        OnFaultTypeChanged(this, null);
                        OnChanged(this, null);
                        RaisePropertyChanged("FaultType");
                    }
                    else
                    {
                        _mdl.FaultType = temp;
                        IsActiveOnePhaseFault = IsOnePhaseFault;
                        this.ZMin = this._mdl._zMin;
                        this.ZMax = this._mdl._zMax;
                        RaisePropertyChanged("ZTestAmp");
                        RaisePropertyChanged("FaultType");
                    }
                }
            }
        }

        public double ITest
        {
            get
            {
                return _mdl._iTest;
            }
            set
            {
                // Compared against the getter, so assigning the current value does nothing.
                if (ITest != value)
                {
                    var temp = _mdl.ITest;
                    _mdl.ITest = value;
                    this.ZMin = this._mdl._zMin;
                    this.ZMax = this._mdl._zMax;
                    RaisePropertyChanged("ZTestAmp");
                    if (SetChannelValues())
                    {
                        OnChanged(this, null);
                    }
                    else
                    {
                        // Rollback restores the model value and re-announces ITest so the bound
                        // field shows it; no Changed is raised.
                        _mdl.ITest = temp;
                        RaisePropertyChanged("ITest");
                    }
                }
            }
        }

        public double IMax
        {
            get
            {
                return _iMax;
            }
            set
            {
                if (_iMax != value)
                {
                    _iMax = value;
                    RaisePropertyChanged("IMax");
                }
            }
        }

        public double UTest
        {
            get
            {
                return _mdl._uTest;
            }
            set
            {
                if (UTest != value)
                {
                    var temp = _mdl.UTest;
                    _mdl.UTest = value;
                    // A voltage change re-reads only ZMin.
                    this.ZMin = this._mdl._zMin;
                    RaisePropertyChanged("ZTestAmp");
                    if (SetChannelValues())
                    {
                        OnChanged(this, null);
                    }
                    else
                    {
                        _mdl.UTest = temp;
                        RaisePropertyChanged("UTest");
                    }
                }
            }
        }

        public double UMax
        {
            get
            {
                return _uMax;
            }
            set
            {
                if (_uMax != value)
                {
                    _uMax = value;
                    RaisePropertyChanged("UMax");
                }
            }
        }

        public double ZTestAmp
        {
            get
            {
                return _mdl._zTestAmp;
            }
            set
            {
                if (ZTestAmp != value)
                {
                    // Direct amplitude edits leave ZMin and ZMax alone and go straight to
                    // validation.
                    var temp = _mdl.ZTestAmp;
                    _mdl.ZTestAmp = value;
                    if (SetChannelValues())
                    {
                        OnChanged(this, null);
                    }
                    else
                    {
                        _mdl.ZTestAmp = temp;
                        RaisePropertyChanged("ZTestAmp");
                    }
                }
            }
        }

        public double ZTestAngle
        {
            get
            {
                return Account.RtoG(_mdl._zTestAngle);
            }
            set
            {
                // Compared in the unit the getter returns; the model stores Account.GtoR of the
                // value, and rollback restores the raw model angle.
                if (ZTestAngle != value)
                {
                    var temp = _mdl.ZTestAngle;
                    _mdl.ZTestAngle = Account.GtoR(value);
                    if (SetChannelValues())
                    {
                        OnChanged(this, null);
                    }
                    else
                    {
                        _mdl.ZTestAngle = temp;
                        RaisePropertyChanged("ZTestAngle");
                    }
                }
            }
        }

        public double ZMin
        {
            get
            {
                return _zMin;
            }
            set
            {
                if (_zMin != value)
                {
                    _zMin = value;
                    RaisePropertyChanged("ZMin");
                }
            }
        }

        public double ZMax
        {
            get
            {
                return _zMax;
            }
            set
            {
                if (_zMax != value)
                {
                    _zMax = value;
                    RaisePropertyChanged("ZMax");
                }
            }
        }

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

        #region Load from DataBase

        public void LoadFromModel(BaseZConst mdl)
        {
            // Backing fields are set directly, so apart from IsActiveOnePhaseFault no
            // PropertyChanged is raised, and channel values are taken as the model holds them
            // without a SetChannelValues check.
            _mdl = mdl;
            IsActiveOnePhaseFault = this.IsOnePhaseFault;
            this._uMax = mdl.UMax;
            this._iMax = mdl.IMax;
            this._zMin = mdl._zMin;
            this._zMax = mdl._zMax;
            this._channels = new List<AnalogChannelVM>();
            // One channel view model per model channel, in the same order, which SetChannelValues
            // relies on when pairing by index.
            foreach (var ch in _mdl.Channels)
            {
                var tCh = new AnalogChannelVM();
                if (tCh != null)
                {
                    tCh.LoadFromModel(ch);
                    _channels.Add(tCh);
                }
            }
        }
        #endregion

        #region Additional functions

        public void SetProcessParams(ProcessParametersVM procParams)
        {
            ProcParams = procParams;
            // The process parameters' model goes into this model before the channels are resynced;
            // unlike the setters, nothing is rolled back here if the sync fails.
            _mdl.SetProcessParams(procParams.GetMdl);
            SetChannelValues();
        }

        /// <summary>
        /// Синхронизация списков аналоговых каналов
        /// </summary>
        /// <returns>Корректность значений</returns>
        private bool SetChannelValues()
        {
            try
            {
                if (_channels == null || _mdl.Channels == null || _channels.Count != _mdl.Channels.Count)
                {
                    return false;
                }
                // This pass only checks, so a rejection leaves every channel untouched. Example:
                // model amplitudes 5 and 12 against maxima 10 and 10 return false at the second
                // channel with both view models unchanged; an amplitude equal to its maximum
                // passes.
                for (int i = 0; i < _channels.Count; i++)
                {
                    if (_mdl.Channels[i].Amp > _channels[i].Mdl.AmpMax)
                    {
                        return false;
                    }
                }

                // Copies Amp and the Account.RtoG-converted Angle; frequency is not copied here.
                for (int i = 0; i < _channels.Count; i++)
                {
                    _channels[i].Amp = _mdl.Channels[i].Amp;
                    _channels[i].RaisePropertyChanged("Amp");
                    _channels[i].Angle = Account.RtoG(_mdl.Channels[i].Angle);
                    _channels[i].RaisePropertyChanged("Angle");
                }

                return true;
            }
            catch (Exception exc)
            {
                // An exception counts as invalid, so the calling setter rolls back its change.
                RetBase.Log.Logging.LogWriteException(exc);
                return false;
            }
        }
        #endregion
    }
}
