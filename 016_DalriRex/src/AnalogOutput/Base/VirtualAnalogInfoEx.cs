/*
 * A virtual analog channel derived from up to four phase channels, either as symmetrical
 * components held in Data1, Data2 and Data3, or as a three-phase ABC channel. Link subscribes to
 * each phase's PropertyChanged, so a change in phase amplitude or angle recomputes the virtual
 * values through CalculateFromPhases. Setting this channel's Amp, Angle or Freq runs
 * OnValueChange, which writes back into the phases. The Lock flag keeps these two directions from
 * triggering each other in a loop. Angles are in radians throughout.
 */
using System;
using System.ComponentModel;
using System.Numerics;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Виртуальный канал, вычисляемый из реальных фаз (PhaseA, PhaseB, PhaseC, Phase0):
    /// симметричные составляющие (Data1 - прямая, Data2 - обратная, Data3 - нулевая
    /// последовательность) или трёхфазный канал ABC. Изменение фазы пересчитывает виртуальные
    /// значения, изменение амплитуды/угла виртуального канала пересчитывает фазы.
    /// Углы - в радианах.
    /// </summary>
    internal class VirtualAnalogInfoEx : PropertyChangedBase, IVirtualAnalogChanel, IDisposable
    {
        /// <summary>
        /// 120° expressed in radians (2π/3, about 2.094), used to rotate phases B and C.
        /// </summary>
        private static readonly double math_120dg = 120 * Math.PI / 180;

        private readonly IVirtualAnalogChanel _parent;
        private IVirtualAnalogChanel _phaseA, _phaseB, _phaseC, _phase0;
        private double _amp, _angle, _freq;
        private bool _isEnabled = true;
        /// <summary>
        /// -1 lies outside the Phase constants 0 to 3.
        /// </summary>
        private int _index, _type, _phase = -1;
        private string _name = String.Empty;
        private string _identifier = String.Empty;
        private SourceTypeEnum _sourceType;
        private IAnalogInfo _analogInfo;
        /// <summary>
        /// This is a re-entrancy flag, not a mutex. While it is set, phase changes are not turned
        /// into recalculations. _sync only makes reads and writes of the flag atomic.
        /// </summary>
        private bool _lock = false;
        private readonly object _sync = new object();

        public VirtualAnalogInfoEx(IVirtualAnalogChanel parent)
        {
            _parent = parent;
            _analogInfo = new VirtualAnalogInfoData();
        }

        /// <summary>
        /// Данные канала (амплитуда, фаза, частота) с пределами, которые задают SetMinMax/CorrectMinMax
        /// </summary>
        private class VirtualAnalogInfoData : QuaneDor.Info.ViewModel.AnalogInfo
        {
            public VirtualAnalogInfoData()
                : base(null, true)
            {
                // The base object's magnitude, phase and frequency data are replaced by
                // VirtualAnalogDataEx instances.
                m_pMagnitudeData = new VirtualAnalogDataEx(this);
                m_pPhaseData = new VirtualAnalogDataEx(this);
                m_pFreqData = new VirtualAnalogDataEx(this);
            }
        }

        public event EventHandler<ValueChangeEvent> ValueChange;

        public VirtualTypeEnum VirtualType { get; set; }
        public ShortCircuitEnum ShortCircuitType { get; set; }

        public VirtualAnalogInfoEx Data1 { get; set; }
        public VirtualAnalogInfoEx Data2 { get; set; }
        public VirtualAnalogInfoEx Data3 { get; set; }

        /// <summary>
        /// Assigning a phase moves the PropertyChanged subscription from the old channel to the new
        /// one through Link.
        /// </summary>
        public IVirtualAnalogChanel PhaseA { get { return _phaseA; } set { Link(ref _phaseA, value); } }
        public IVirtualAnalogChanel PhaseB { get { return _phaseB; } set { Link(ref _phaseB, value); } }
        public IVirtualAnalogChanel PhaseC { get { return _phaseC; } set { Link(ref _phaseC, value); } }
        public IVirtualAnalogChanel Phase0 { get { return _phase0; } set { Link(ref _phase0, value); } }

        #region IVirtualAnalogChanel
        public double Amp
        {
            get { return _amp; }
            // Each value setter only acts on a real change: it raises PropertyChanged and then
            // passes the old and new value to OnValueChange.
            set { if (_amp != value) { double old = _amp; _amp = value; RaisePropertyChanged("Amp"); OnValueChange(old, value, ValueChangeEvent.Type.Amp); } }
        }

        public double Angle
        {
            get { return _angle; }
            set { if (_angle != value) { double old = _angle; _angle = value; RaisePropertyChanged("Angle"); OnValueChange(old, value, ValueChangeEvent.Type.Phase); } }
        }

        public double Freq
        {
            get { return _freq; }
            set { if (_freq != value) { double old = _freq; _freq = value; RaisePropertyChanged("Freq"); OnValueChange(old, value, ValueChangeEvent.Type.Freq); } }
        }

        public int Phase { get { return _phase; } set { if (_phase != value) { _phase = value; RaisePropertyChanged("Phase"); } } }
        public bool IsEnabled { get { return _isEnabled; } set { if (_isEnabled != value) { _isEnabled = value; RaisePropertyChanged("IsEnabled"); } } }
        public int Index { get { return _index; } set { if (_index != value) { _index = value; RaisePropertyChanged("Index"); } } }
        public string Name { get { return _name; } set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }
        public string Identifier { get { return _identifier; } set { if (_identifier != value) { _identifier = value; RaisePropertyChanged("Identifier"); } } }
        public int Type { get { return _type; } set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); } } }
        public SourceTypeEnum SourceType { get { return _sourceType; } set { if (_sourceType != value) { _sourceType = value; RaisePropertyChanged("SourceType"); } } }
        public IAnalogInfo AnalogInfo { get { return _analogInfo; } }

        public bool Lock { get { lock (_sync) return _lock; } }
        public void SetLock() { lock (_sync) _lock = true; }
        public void ReleaseLock() { lock (_sync) _lock = false; }
        #endregion

        #region Пересчёт
        private void Link(ref IVirtualAnalogChanel field, IVirtualAnalogChanel value)
        {
            // Returning early for the same reference prevents a second subscription to the same
            // channel.
            if (field == value)
                return;
            // The old channel is unsubscribed first, so a replaced phase no longer triggers
            // recalculation. A channel that does not implement INotifyPropertyChanged is stored
            // but never triggers anything.
            if (field is INotifyPropertyChanged)
                ((INotifyPropertyChanged)field).PropertyChanged -= Phase_PropertyChanged;
            field = value;
            if (field is INotifyPropertyChanged)
                ((INotifyPropertyChanged)field).PropertyChanged += Phase_PropertyChanged;
        }

        private static Complex? ToComplex(IVirtualAnalogChanel ch)
        {
            // A missing phase becomes null rather than zero. For example, Amp 2 with Angle π/2
            // gives 0+2j.
            return ch != null ? Complex.FromPolarCoordinates(ch.Amp, ch.Angle) : null;
        }

        private static void SetComplex(IVirtualAnalogChanel ch, Complex value)
        {
            // A missing phase is skipped. Each assignment goes through the phase's own setters, so
            // it raises that channel's notifications.
            if (ch == null)
                return;
            ch.Amp = value.Magnitude;
            ch.Angle = value.Phase;
        }

        /// <summary>
        /// Фаза изменилась: виртуальные значения пересчитываются из фаз
        /// </summary>
        private void Phase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only amplitude and angle changes matter here; a phase's Freq or Name change is
            // ignored.
            if (e.PropertyName != "Amp" && e.PropertyName != "Angle")
                return;
            // The lock is set while this object writes into its own phases, so those write-backs
            // return here instead of recomputing.
            if (Lock)
                return;
            SetLock();
            try
            {
                CalculateFromPhases();
            }
            finally
            {
                ReleaseLock();
            }
        }

        internal void CalculateFromPhases()
        {
            Complex? a = ToComplex(_phaseA), b = ToComplex(_phaseB), c = ToComplex(_phaseC), n = ToComplex(_phase0);
            // Symmetrical mode fills all three Data channels, and ABC mode copies phase A into
            // this channel. Any other fault type, or ABC without PhaseA, changes nothing.
            if (ShortCircuitType == ShortCircuitEnum.Symmetrical)
            {
                SetValues(Data1, GarsaVex.FromPhaseToSymmetrical1(a, b, c, n));
                SetValues(Data2, GarsaVex.FromPhaseToSymmetrical2(a, b, c, n));
                SetValues(Data3, GarsaVex.FromPhaseToSymmetrical0(a, b, c, n));
            }
            else if (ShortCircuitType == ShortCircuitEnum.ABC && a.HasValue)
            {
                SetValues(this, a.Value);
            }
        }

        /// <summary>
        /// The fields are written directly instead of through Amp and Angle, so the target's
        /// OnValueChange does not run. As a result, the phases are not rewritten and ValueChange is
        /// not raised; only PropertyChanged fires. A null Data target is skipped.
        /// </summary>
        private static void SetValues(VirtualAnalogInfoEx target, Complex value)
        {
            if (target == null)
                return;
            target._amp = value.Magnitude;
            target._angle = value.Phase;
            target.RaisePropertyChanged("Amp");
            target.RaisePropertyChanged("Angle");
        }

        /// <summary>
        /// Виртуальный канал изменён пользователем: фазы пересчитываются из его значений
        /// </summary>
        private void OnValueChange(double oldValue, double newValue, ValueChangeEvent.Type valueType)
        {
            // If the lock is already held, for example through SetLock by another caller, the
            // phases are left alone but ValueChange is still raised below.
            if (!Lock)
            {
                SetLock();
                try
                {
                    if (valueType == ValueChangeEvent.Type.Freq)
                    {
                        // A frequency change is copied to every phase that is present, including
                        // Phase0.
                        foreach (IVirtualAnalogChanel ch in new[] { _phaseA, _phaseB, _phaseC, _phase0 })
                            if (ch != null) ch.Freq = _freq;
                    }
                    else if (ShortCircuitType == ShortCircuitEnum.Symmetrical && Data1 != null)
                    {
                        Complex s1 = Complex.FromPolarCoordinates(Data1._amp, Data1._angle);
                        // A missing Data2 or Data3 counts as a zero component; Data1 is required
                        // for this branch.
                        Complex s2 = Data2 != null ? Complex.FromPolarCoordinates(Data2._amp, Data2._angle) : Complex.Zero;
                        Complex s0 = Data3 != null ? Complex.FromPolarCoordinates(Data3._amp, Data3._angle) : Complex.Zero;
                        SetComplex(_phaseA, GarsaVex.PhaseAFromSymmetrical(s1, s2, s0));
                        SetComplex(_phaseB, GarsaVex.PhaseBFromSymmetrical(s1, s2, s0));
                        SetComplex(_phaseC, GarsaVex.PhaseCFromSymmetrical(s1, s2, s0));
                    }
                    else if (ShortCircuitType == ShortCircuitEnum.ABC)
                    {
                        // Симметричная трёхфазная система: A, B = A·e^(-j120°), C = A·e^(+j120°)
                        SetComplex(_phaseA, Complex.FromPolarCoordinates(_amp, _angle));
                        // For example, Amp 10 and Angle 0 give B 10 at −2.094 rad and C 10 at
                        // +2.094 rad. The angles are not wrapped, so Angle 3 puts C at 5.094 rad,
                        // and Phase0 is not touched.
                        SetComplex(_phaseB, Complex.FromPolarCoordinates(_amp, _angle - math_120dg));
                        SetComplex(_phaseC, Complex.FromPolarCoordinates(_amp, _angle + math_120dg));
                    }
                }
                finally
                {
                    // The lock is released even if writing a phase throws, so later changes still
                    // recompute.
                    ReleaseLock();
                }
            }
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            EventHandler<ValueChangeEvent> handler = ValueChange;
            if (handler != null)
                handler(this, new ValueChangeEvent { OldValue = oldValue, NewValue = newValue, ValueType = valueType });
        }
        #endregion

        public void Dispose()
        {
            // Setting the phases to null goes through Link, which unsubscribes from each old
            // phase's PropertyChanged. The Data channels are only dropped, not disposed.
            PhaseA = null;
            PhaseB = null;
            PhaseC = null;
            Phase0 = null;
            Data1 = null;
            Data2 = null;
            Data3 = null;
        }
    }
}
