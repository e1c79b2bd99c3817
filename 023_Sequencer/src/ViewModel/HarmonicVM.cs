/*
 * Wraps one Harmonic model for editing: amplitude, frequency, their deltas, angle, KExp and the
 * switch-on and switch-off times read and write the model directly. Each of these setters and
 * IsEnabled raise OnChanged so an owner subscribed to Changed hears of them, while Index, TMax,
 * Time and TimeIncrement reach only the view. TMax lives only here and bounds the time window:
 * lowering it pulls TimeStop and then TimeStart down, so TimeStart ≤ TimeStop ≤ TMax holds after
 * the change. LoadFromModel has to supply the model before any model-backed member is used.
 */
using System;


using QuaneDor;
using QuaneDor.Info;

using Sequencer.Model;
using Sequencer.Helpers;
using Sequencer.Core;


namespace Sequencer.ViewModel
{
    /// <summary>
    /// ViewModel для аналоговой величины
    /// </summary>
    public class HarmonicVM : BaseVM
    {
        #region Fields
        Harmonic _mdl;
        /// <summary>
        /// Upper bound of the time window; 1000 until LoadFromModel passes a positive value.
        /// </summary>
        double _tMax;
        #endregion Fields

        #region CTOR
        public HarmonicVM()
        {
            _tMax = 1000;
            TimeIncrement = 0.1;
        }
        #endregion CTOR

        #region  Properties
        public Harmonic Mdl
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
        public Harmonic GetMdl
        {
            get { return _mdl; }
        }
        public int Index
        {
            get { return _mdl.Index; }
            set
            {
                if (Index != value)
                {
                    _mdl.Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }
        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (this.IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    OnChanged();
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// TimeIncrement lives only in this object and has no effect on the model.
        /// </summary>
        double incr;
        public double TimeIncrement
        {
            get { return incr; }
            set
            {
                if (incr != value)
                {
                    incr = value;
                    RaisePropertyChanged("TimeIncrement");
                }
            }
        }

        /// <summary>
        /// Продолжительность
        /// </summary>
        public double TMax
        {
            get { return _tMax; }
            set
            {
                if (_tMax != value)
                {
                    _tMax = value;
                    // Trace: TimeStart 300, TimeStop 800; TMax 500 moves TimeStop to 500 and
                    // leaves TimeStart; TMax 200 then moves both to 200.
                    if (_mdl.TimeStop > value)
                    {
                        _mdl.TimeStop = value;
                        RaisePropertyChanged("TimeStop");
                    }
                    // Checked after TimeStop is clamped, so TimeStart never ends up above the new
                    // stop time.
                    if (_mdl.TimeStart > _mdl.TimeStop)
                    {
                        _mdl.TimeStart = _mdl.TimeStop;
                        RaisePropertyChanged("TimeStart");
                    }
                    // TMax changes raise no OnChanged, even when the model's times were clamped.
                    RaisePropertyChanged("TMax");
                    RaisePropertyChanged("TMax");
                }
            }
        }
        /// <summary>
        /// Write-only: sets TimeStop unconditionally, with no check against TMax and no OnChanged,
        /// then pulls TimeStart down to it if needed. Example: TimeStart 400 and Time 250 leave
        /// both at 250.
        /// </summary>
        public double Time
        {
            set
            {
                    _mdl.TimeStop = value;
                    RaisePropertyChanged("TimeStop");
                    if (_mdl.TimeStart > _mdl.TimeStop)
                    {
                        _mdl.TimeStart = _mdl.TimeStop;
                        RaisePropertyChanged("TimeStart");
                    }
            }
        }

        /// <summary>
        /// Амплитуда 
        /// </summary>
        public double Amp
        {
            // Reads through Mdl, which returns the same instance as _mdl.
            get { return Mdl.Amp; }
            set
            {
                if (Amp != value)
                {
                    _mdl.Amp = value;
                    // This setter and the ones below raise PropertyChanged both before and after
                    // OnChanged.
                    RaisePropertyChanged("Amp");
                    OnChanged();
                    RaisePropertyChanged("Amp");
                }
            }
        }
        /// <summary>
        /// Приращение амплитуды за 50 мс 
        /// </summary>
        public double AmpDelta
        {
            get { return _mdl.AmpDelta; }
            set
            {
                if (AmpDelta != value)
                {
                    _mdl.AmpDelta = value;
                    RaisePropertyChanged("AmpDelta");
                    OnChanged();
                    RaisePropertyChanged("AmpDelta");
                }
            }
        }
        public double Max
        {
            get { return _mdl.AmpMax; }
        }
        public double Increment
        {
            // Fixed step of 1.0 whatever the model holds.
            get { return 1.0; }
        }
        /// <summary>
        /// Частота 
        /// </summary>
        public double Freq
        {
            get { return _mdl.Freq; }
            set
            {
                if (Freq != value)
                {
                    _mdl.Freq = value;
                    RaisePropertyChanged("Freq");
                    OnChanged();
                    RaisePropertyChanged("Freq");
                }
            }
        }
        /// <summary>
        /// Приращение частоты за 50 мс 
        /// </summary>
        public double FreqDelta
        {
            get { return _mdl.FreqDelta; }
            set
            {
                if (FreqDelta != value)
                {
                    _mdl.FreqDelta = value;
                    RaisePropertyChanged("FreqDelta");
                    OnChanged();
                    RaisePropertyChanged("FreqDelta");
                }
            }
        }
        /// <summary>
        /// Фаза
        /// </summary>
        public double Angle
        {
            get { return Account.RtoG(_mdl.Angle); }
            set
            {
                if (Angle != value)
                {
                    // Stored through Account.GtoR and read through Account.RtoG, so the comparison
                    // above works in the exposed unit.
                    _mdl.Angle = Account.GtoR(value);
                    RaisePropertyChanged("Angle");
                    OnChanged();
                    RaisePropertyChanged("Angle");
                }
            }
        }

        public double KExp
        {
            get { return _mdl.KExp; }
            set
            {
                if (KExp != value)
                {
                    _mdl.KExp = value;
                    RaisePropertyChanged("KExp");
                    OnChanged();
                    RaisePropertyChanged("KExp");
                }
            }
        }
        /// <summary>
        /// Время включения
        /// </summary>
        public double TimeStart
        {
            get { return _mdl.TimeStart; }
            set
            {
                if (TimeStart != value)
                {
                    // TimeStart and TimeStop are not checked against each other or against TMax
                    // here; only the TMax and Time setters enforce that order.
                    _mdl.TimeStart = value;
                    RaisePropertyChanged("TimeStart");
                    OnChanged();
                    RaisePropertyChanged("TimeStart");
                }
            }
        }
        /// <summary>
        /// Время отключения
        /// </summary>
        public double TimeStop
        {
            get { return _mdl.TimeStop; }
            set
            {
                if (TimeStop != value)
                {
                    _mdl.TimeStop = value;
                    RaisePropertyChanged("TimeStop");
                    OnChanged();
                    RaisePropertyChanged("TimeStop");
                }
            }
        }

        #endregion  Properties

        #region Methods
        /// <summary>
        /// Keeps the given instance, so edits write into mdl. A tMax of 0 or less keeps the current
        /// bound (1000 for a fresh object); a positive one replaces it without clamping the model's
        /// times, unlike the TMax setter, and no event is raised.
        /// </summary>
        public void LoadFromModel(Harmonic mdl, double tMax)
        {
            _mdl = mdl;
            if (tMax > 0) _tMax = tMax;
        }
        #endregion Methods
    }
}
