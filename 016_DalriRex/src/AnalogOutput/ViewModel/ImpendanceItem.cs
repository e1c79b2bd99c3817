using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using RetBase.NotifyPropertyChanged;
using RetBase.Sequencer;
using RetBase.Tools;

using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;

using DalriRex.AnalogOutput.Base;
using DalriRex.AnalogOutput.Converters;

namespace DalriRex.AnalogOutput.ViewModel
{
    /// <summary>
    /// Magnitude and Phase are the polar form of Z, and Real and Imaginary are its rectangular
    /// form. The changed handlers rewrite one form from the other through LocalValue, so after a
    /// recomputation both forms describe the same complex number.
    /// </summary>
    [Magic]
    public class ImpendanceItem : BaseItem, IDisposable
    {
        #region Доступные поля.

        /// <summary>
        /// Тип управления. Задатся модуль тока и угол или модуль напряжения и модуль.
        /// </summary>
        public TypeOfControlEnum TypeOfControl
        {
            get { return _type_of_control; }
            set
            {
                // Only a real change raises TypeOfControl, and nothing is recomputed here. The Z
                // ranges that SetMinMax builds depend on this mode, but they are refreshed only on
                // the next channel change or fault-kind change.
                if (_type_of_control != value)
                {
                    _type_of_control = value;
                    RaisePropertyChanged("TypeOfControl");
                }
            }
        }

        /// <summary>
        /// Вид повреждения.
        /// </summary>
        public ShortCircuitEnum ShortCircuit
        {
            get { return _short_circuit; }
            set
            {
                if (_short_circuit != value)
                {
                    // The field is written before SetAnalogCanels runs, because that method reads
                    // ShortCircuit to pick the converter input and the VirtualType to bind.
                    _short_circuit = value;
                    // Rebuilds the current and voltage items from the stored channel list for the
                    // new fault kind and disposes the previous pair. When no list was ever
                    // supplied, this only leaves both items null.
                    SetAnalogCanels(_chanels);
                    // SetAnalogCanels already runs this range calculation when both items are
                    // found. With either item missing, SetMinMax returns at once and the earlier Z
                    // ranges stay.
                    SetMinMax();
                    RaisePropertyChanged("ShortCircuit");
                }
            }
        }

        /// <summary>
        /// Модуль сопротивления.
        /// </summary>
        public IAnalogData Magnitude
        {
            get { return _magnitude; }
        }

        /// <summary>
        /// Фаза сопротивления.
        /// </summary>
        public IAnalogData Phase
        {
            get { return _phase; }
        }

        /// <summary>
        /// Частота сопротивления.
        /// </summary>
        public IAnalogData Freq
        {
            get { return _freq; }
        }

        /// <summary>
        /// Действительное значение.
        /// </summary>
        public IAnalogData Real
        {
            get { return _real; }
        }

        /// <summary>
        /// Мнимое значение.
        /// </summary>
        public IAnalogData Imaginary
        {
            get { return _imaginary; }
        }

        /// <summary>
        /// Ток.
        /// </summary>
        public AnalogItem Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Напряжение.
        /// </summary>
        public AnalogItem Voltage
        {
            get { return _voltage; }
        }

        /// <summary>
        /// Способ задания коэффициентов K0.
        /// </summary>
        public ImpendanceKSettingsEnum SettingsK
        {
            get { return _settingsK; }
            set
            {
                if (_settingsK != value)
                {
                    _settingsK = value;
                    RaisePropertyChanged("SettingsK");
                }
            }
        }

        /// <summary>
        /// Модуль коэффициента К0.
        /// </summary>
        public IAnalogData K0Magnitude
        {
            get { return _k0_magnitude; }
        }

        /// <summary>
        /// Фаза коэффициента K0.
        /// </summary>
        public IAnalogData K0Phase
        {
            get { return _k0_phase; }
        }

        #endregion

        #region Внутренние поля.
        /// <summary>
        /// Вид повреждения.
        /// </summary>
        private ShortCircuitEnum _short_circuit = ShortCircuitEnum.AN;
        /// <summary>
        /// Преобразователь для задания выды токов, которые могут быть заданны в контроле, для заданного вида повреждения.
        /// </summary>
        private AnalogItemsTypeSelectorConverter _sh_current_converter = new AnalogItemsTypeSelectorConverter();
        /// <summary>
        /// Преобразователь для задания выды напряжения, которые могут быть заданны в контроле, для заданного вида повреждения.
        /// </summary>
        private AnalogItemsTypeSelectorConverter _sh_voltage_converter = new AnalogItemsTypeSelectorConverter();
        #endregion

        /// <summary>
        /// Value holder used for every Z and K0 quantity. It forwards its changing and changed
        /// notifications to the owning ImpendanceItem by comparing the sender with each of the
        /// parent's properties, so this one class serves all seven holders that the constructor
        /// creates.
        /// </summary>
        public class ImpendanceAnalogData : VirtualAnalogData
        {
            /// <summary>
            /// Cleared in Dispose. Both routing methods check it first and do nothing once it is
            /// null.
            /// </summary>
            private ImpendanceItem _parent;
            /// <summary>
            /// Родитель.
            /// </summary>
            public ImpendanceItem Parent { get { return _parent; } }
            /// <summary>
            /// Конструктор.
            /// </summary>
            public ImpendanceAnalogData(ImpendanceItem parent)
                : base(null)
            {
                _parent = parent;
            }

            /// <summary>
            /// True only while a LocalValue write, or a Value write on a task thread, is running.
            /// OnValueChanged copies it into e.IsLocal, so parent handlers can tell such writes
            /// apart.
            /// </summary>
            private bool _local = false;
            /// <summary>
            /// Локальное установка значения.
            /// Не вызывает функции, связанные со связанными значениями.
            /// </summary>
            public double LocalValue
            {
                set
                {
                    // A value within GlobalConstants.epsilon of the stored one is ignored. Writing
                    // back a real, imaginary, magnitude or phase part that did not move therefore
                    // does nothing at all.
                    if (Math.Abs(Value - value) < GlobalConstants.epsilon)
                    {
                        return;
                    }
                    _local = true;
                    // The write goes to base.Value, not to the overridden Value, so Raise is not
                    // called and the task-thread flag logic is skipped. The flag set on the line
                    // above is what marks this write as local.
                    base.Value = value;
                    _local = false;
                }
            }

            /// <summary>
            /// Установка данных.
            /// </summary>
            public override double Value
            {
                get
                {
                    return base.Value;
                }
                set
                {
                    // The previous flag is saved so that a task-thread write can restore it
                    // afterwards. Off a task thread the flag is neither set nor restored by this
                    // setter.
                    bool tmp = _local;
                    if (thread_pool.IsTaskThread)
                    {
                        _local = true;
                    }
                    base.Value = value;
                    // Unlike LocalValue, every write through this setter calls Raise after the
                    // value is stored.
                    Raise();
                    if (thread_pool.IsTaskThread)
                    {
                        _local = tmp;
                    }
                }
            }

            /// <summary>
            /// Runs before a new value is stored, and a parent handler may set e.Cancel to refuse
            /// it. K0Magnitude has no branch here, so its changes are never refused by this item.
            /// Freq is routed to a handler with an empty body.
            /// </summary>
            protected override void OnValueChanging(AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnValueChanging(sender, e);
                if (_parent == null)
                {
                    return;
                }
                // Senders are matched by reference against the parent's properties. A holder that
                // belongs to no parent property falls through every branch unhandled.
                if (sender == _parent.Magnitude)
                {
                    _parent.OnMagnitudeValueChanging(sender, e);
                }
                else if (sender == _parent.Phase)
                {
                    _parent.OnPhaseValueChanging(sender, e);
                }
                else if (sender == _parent.Freq)
                {
                    _parent.OnFreqValueChanging(sender, e);
                }
                else if (sender == _parent.Real)
                {
                    _parent.OnRealValueChanging(sender, e);
                }
                else if (sender == _parent.Imaginary)
                {
                    _parent.OnImaginaryValueChanging(sender, e);
                }
                else if (sender == _parent.K0Phase)
                {
                    _parent.OnK0PhaseValueChanging(sender, e);
                }
            }

            /// <summary>
            /// Runs after a value is stored. e.IsLocal is filled in only after the base handler has
            /// run, so only the parent handlers below see the local flag.
            /// </summary>
            protected override void OnValueChanged(AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnValueChanged(sender, e);
                e.IsLocal = _local;
                if (_parent == null)
                {
                    return;
                }
                if (sender == _parent.Magnitude)
                {
                    _parent.OnMagnitudeValueChanged(sender, e);
                }
                else if (sender == _parent.Phase)
                {
                    _parent.OnPhaseValueChanged(sender, e);
                }
                else if (sender == _parent.Freq)
                {
                    _parent.OnFreqValueChanged(sender, e);
                }
                else if (sender == _parent.Real)
                {
                    _parent.OnRealValueChanged(sender, e);
                }
                else if (sender == _parent.Imaginary)
                {
                    _parent.OnImaginaryValueChanged(sender, e);
                }
                else if (sender == _parent.K0Magnitude)
                {
                    _parent.OnK0MagnitudeValueChanged(sender, e);
                }
                else if (sender == _parent.K0Phase)
                {
                    _parent.OnK0PhaseValueChanged(sender, e);
                }
            }

            /// <summary>
            /// Only drops the parent link, which turns both routing methods into no-ops for this
            /// holder from then on.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _parent = null;
                }
            }
        }

        /// <summary>
        /// Способы управления импедансом.
        /// </summary>
        public enum TypeOfControlEnum
        {
            /// <summary>
            /// Задается ток.
            /// </summary>
            IConstant,
            /// <summary>
            /// Задается напряжение.
            /// </summary>
            UConstant
        }

        /// <summary>
        /// Модуль сопротивления.
        /// </summary>
        private ImpendanceAnalogData _magnitude;
        /// <summary>
        /// Фаза сопротивления.
        /// </summary>
        private ImpendanceAnalogData _phase;
        /// <summary>
        /// Частота сигнала.
        /// </summary>
        private ImpendanceAnalogData _freq;
        /// <summary>
        /// Действительная часть.
        /// </summary>
        private ImpendanceAnalogData _real;
        /// <summary>
        /// Мнимая часть.
        /// </summary>
        private ImpendanceAnalogData _imaginary;
        /// <summary>
        /// Ток.
        /// </summary>
        private AnalogItem _current;
        /// <summary>
        /// напряжение.
        /// </summary>
        private AnalogItem _voltage;
        /// <summary>
        /// Вид управления.
        /// </summary>
        private TypeOfControlEnum _type_of_control;
        /// <summary>
        /// Список каналов.
        /// </summary>
        private IEnumerable<IAnalogChanel> _chanels;
        /// <summary>
        /// Способ задания коэффициентов K0.
        /// </summary>
        private ImpendanceKSettingsEnum _settingsK;
        /// <summary>
        /// Модуль коэффициента К0.
        /// </summary>
        private ImpendanceAnalogData _k0_magnitude;
        /// <summary>
        /// Фаза коэффициента K0.
        /// </summary>
        private ImpendanceAnalogData _k0_phase;
        /// <summary>
        /// Список элементов, способных задать токи для задоного короткого замыкания.
        /// </summary>
        IList<AnalogItem> _current_list;
        /// <summary>
        /// Список элементов, способных задать напряжения для задоного короткого замыкания.
        /// </summary>
        IList<AnalogItem> _voltage_list;
        /// <summary>
        /// Обработчики событий каналов тока и напряжения.
        /// </summary>
        private PropertyChangedEventHandler _current_magnitude_handler;
        /// <summary>
        /// Each lambda is kept in a field because removing an event handler needs the same delegate
        /// instance that was added. A freshly written lambda would not detach the old subscription
        /// in SetAnalogCanels.
        /// </summary>
        private PropertyChangedEventHandler _current_phase_handler;
        private PropertyChangedEventHandler _voltage_magnitude_handler;
        private PropertyChangedEventHandler _voltage_phase_handler;

        /// <summary>
        /// Конструктор.
        /// </summary>
        private ImpendanceItem()
        {
            // These ranges are only starting values. Once both items are bound, SetMinMax
            // overwrites the magnitude, real and imaginary bounds from the current and voltage
            // ranges.
            _magnitude = new ImpendanceAnalogData(this);
            _magnitude.HardMin = 0;
            _magnitude.Min = 0;
            _magnitude.HardMax = 1000;
            _magnitude.Max = 1000;

            // Phase bounds of ±2π admit angles outside (-π, π]. Several handlers pass angles
            // through Complex.FromPolarCoordinates(1, angle).Phase before comparing them, which
            // brings them back into that interval.
            _phase = new ImpendanceAnalogData(this);
            _phase.Min = -Math.PI * 2;
            _phase.HardMin = -Math.PI * 2;
            _phase.Max = Math.PI * 2;
            _phase.HardMax = Math.PI * 2;

            // The frequency holder gets no range here, and both of its handlers have empty bodies.
            // It therefore takes no part in any recomputation in this class.
            _freq = new ImpendanceAnalogData(this);

            // Real and imaginary parts start at ±1000, which matches the magnitude limit of 1000
            // set just above.
            _real = new ImpendanceAnalogData(this);
            _real.HardMin = -1000;
            _real.Min = -1000;
            _real.HardMax = 1000;
            _real.Max = 1000;

            _imaginary = new ImpendanceAnalogData(this);
            _imaginary.HardMin = -1000;
            _imaginary.Min = -1000;
            _imaginary.HardMax = 1000;
            _imaginary.Max = 1000;

            _k0_magnitude = new ImpendanceAnalogData(this);
            // K0 magnitude may be negative. A K0 that makes 1+K0 zero is refused by the phase
            // veto.
            _k0_magnitude.Min = -99;
            // The default K0 of 1∠0 makes 1+K0 equal 2. With the defaults, an AN, BN or CN fault
            // therefore uses the same factor 2 as a line fault.
            _k0_magnitude.Max = 99;
            _k0_magnitude.Value = 1;

            _k0_phase = new ImpendanceAnalogData(this);
            _k0_phase.Min = -Math.PI * 2;
            _k0_phase.Max = Math.PI * 2;
            // With the K0 magnitude already at 1, a phase of 0 gives |1+K0| = 2. That is well
            // clear of the zero that OnK0PhaseValueChanging refuses.
            _k0_phase.Value = 0;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="chanels">Список каналов.</param>
        public ImpendanceItem(IEnumerable<IAnalogChanel> chanels)
            : this()
        {
            // The private constructor has already built every value holder, so SetChanels can bind
            // the items and run the first recomputation against them.
            SetChanels(chanels);
        }

        /// <summary>
        /// Задает новый список каналов.
        /// </summary>
        /// <param name="chanels">Список каналов.</param>
        internal void SetChanels(IEnumerable<IAnalogChanel> chanels)
        {
            // The list is kept so that a later ShortCircuit change can rebuild the items from the
            // same channels.
            _chanels = chanels;
            SetAnalogCanels(chanels);
        }

        /// <summary>
        /// Задзает фазу напряжения, исходя из заданного вида повреждения.
        /// </summary>
        internal void ResetVoltagePhase()
        {
            // Expects a voltage item to be bound, since _voltage is used without a null check. CA
            // goes through Complex.FromPolarCoordinates(1, angle).Phase, which brings
            // Correct_CA_Phase into (-π, π]. AN, BN, CN and ABC all get 0.
            switch (ShortCircuit)
            {
                case ShortCircuitEnum.AB:
                    _voltage.Phase.Value = Correct_AB_Phase;
                    break;
                case ShortCircuitEnum.BC:
                    _voltage.Phase.Value = Correct_BC_Phase;
                    break;
                case ShortCircuitEnum.CA:
                    _voltage.Phase.Value = Complex.FromPolarCoordinates(1, Correct_CA_Phase).Phase;
                    break;
                default:
                    _voltage.Phase.Value = 0;
                    break;
            }
        }

        /// <summary>
        /// Задаются каналы напряжения и тока, значения которых являются независимыми.
        /// </summary>
        /// <param name="chanels">Список каналов.</param>
        private void SetAnalogCanels(IEnumerable<IAnalogChanel> chanels)
        {
            #region Отписываемся от предыдущих каналов, если они были.
            // The handlers stored at subscription are removed before the items are disposed.
            if (_current != null)
            {
                (_current.Magnitude as INotifyPropertyChanged).PropertyChanged -= _current_magnitude_handler;
                (_current.Phase as INotifyPropertyChanged).PropertyChanged -= _current_phase_handler;
                // Detached items are disposed here, so this class treats the items it receives
                // from the converters as its own. The fields are then nulled so that a failed
                // rebuild leaves no stale item behind.
                _current.Dispose();
                _current = null;
            }
            if (_voltage != null)
            {
                (_voltage.Magnitude as INotifyPropertyChanged).PropertyChanged -= _voltage_magnitude_handler;
                (_voltage.Phase as INotifyPropertyChanged).PropertyChanged -= _voltage_phase_handler;
                _voltage.Dispose();
                _voltage = null;
            }
            #endregion

            // A null list ends the method here, with both items null and no subscriptions made.
            // SetMinMax and the K0 changed handlers then return early until a list is supplied.
            if (chanels == null)
            {
                return;
            }

            #region Форимрование каналов
            // Channels whose Type is 0 go to the current converter, and channels whose Type is 1
            // go to the voltage converter, each together with the fault kind. The as-cast gives
            // null when a converter returns anything other than IList<AnalogItem>.
            _current_list = _sh_current_converter.Convert(new object[] { 
                chanels.Where(p=>p.Type == 0),
                SourceTypeEnum.Current,
                ShortCircuit}, typeof(IList<AnalogItem>), null, System.Globalization.CultureInfo.CurrentCulture) as IList<AnalogItem>;
            _voltage_list = _sh_voltage_converter.Convert(new object[] { 
                chanels.Where(p=>p.Type == 1),
                SourceTypeEnum.Voltage,
                ShortCircuit}, typeof(IList<AnalogItem>), null, System.Globalization.CultureInfo.CurrentCulture) as IList<AnalogItem>;
            // Each fault kind binds the single item whose VirtualType matches it: PahseA, PahseB
            // or PahseC for AN, BN or CN, a LineAB, LineBC or LineCA item for a line fault, and
            // ABC for ABC. Any other kind leaves both items null.
            switch (ShortCircuit)
            {
                case ShortCircuitEnum.AN:
                    _current = GetChanels(VirtualTypeEnum.PahseA, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.PahseA, _voltage_list);
                    break;
                case ShortCircuitEnum.BN:
                    _current = GetChanels(VirtualTypeEnum.PahseB, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.PahseB, _voltage_list);
                    break;
                case ShortCircuitEnum.CN:
                    _current = GetChanels(VirtualTypeEnum.PahseC, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.PahseC, _voltage_list);
                    break;
                case ShortCircuitEnum.AB:
                    _current = GetChanels(VirtualTypeEnum.LineAB, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.LineAB, _voltage_list);
                    // On the main thread a line fault also sets the voltage phase to its fixed
                    // Correct_*_Phase value, as ResetVoltagePhase does. On other threads the new
                    // item keeps whatever phase it carries.
                    if (_voltage != null && GlobalConstants.IsMainThread())
                    {
                        _voltage.Phase.Value = Correct_AB_Phase;
                    }
                    break;
                case ShortCircuitEnum.BC:
                    _current = GetChanels(VirtualTypeEnum.LineBC, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.LineBC, _voltage_list);
                    if (_voltage != null && GlobalConstants.IsMainThread())
                    {
                        _voltage.Phase.Value = Correct_BC_Phase;
                    }
                    break;
                case ShortCircuitEnum.CA:
                    _current = GetChanels(VirtualTypeEnum.LineCA, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.LineCA, _voltage_list);
                    if (_voltage != null && GlobalConstants.IsMainThread())
                    {
                        // CA is normalized through Complex.FromPolarCoordinates(1, angle).Phase,
                        // in the same way as in ResetVoltagePhase.
                        _voltage.Phase.Value = Complex.FromPolarCoordinates(1, Correct_CA_Phase).Phase;
                    }
                    break;
                case ShortCircuitEnum.ABC:
                    _current = GetChanels(VirtualTypeEnum.ABC, _current_list);
                    _voltage = GetChanels(VirtualTypeEnum.ABC, _voltage_list);
                    break;
                default:
                    _current = null;
                    _voltage = null;
                    break;
            }
            #endregion

            #region Если каналы удачно заполнились и мы в главном потоке пересчитывам остальные параметры по существущим.
            // Both items must have been found. With one missing, the method returns before raising
            // Voltage and Current, subscribing and recomputing ranges, but any item that was found
            // stays assigned.
            if (_current == null || _voltage == null)
            {
                return;
            }
            // Channel values are recomputed only on the main thread. This step runs before the
            // handlers are subscribed, so its writes to the new items are not seen by this item's
            // own channel handlers.
            if (GlobalConstants.IsMainThread())
            {
                //Пересчитываем исходя из измененного тока или напряжения.
                if (_type_of_control == TypeOfControlEnum.IConstant)
                {
                    // With the current held, Z and the current decide the voltage. In the
                    // UConstant call just below, Z and the voltage decide the current. Either call
                    // may clamp the driven side to its Max and re-derive the held side.
                    IConstant_ClaculateVoltageAndCurrent(_short_circuit, Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value),
                        Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                }
                if (_type_of_control == TypeOfControlEnum.UConstant)
                {
                    UConstant_ClaculateVoltageAndCurrent(_short_circuit, Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value),
                        Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                }
            }
            //Изменяем значения мин и макс.
            RaisePropertyChanged("Voltage");
            // Both notifications are raised whenever the two items were found, on any thread.
            RaisePropertyChanged("Current");
            #endregion

            #region Подписываемся на каналы, от которых будут зависить параметры нагрузки.
            if (_current != null)
            {
                // Each handler passes on only the event arguments. Every one of them ignores
                // notifications whose PropertyName is not Value.
                _current_magnitude_handler = (s, e) => CurrentItemMagnitude_PropertyChanged(e);
                _current_phase_handler = (s, e) => CurrentItemPhase_PropertyChanged(e);
                (_current.Magnitude as INotifyPropertyChanged).PropertyChanged += _current_magnitude_handler;
                (_current.Phase as INotifyPropertyChanged).PropertyChanged += _current_phase_handler;
            }
            if (_voltage != null)
            {
                _voltage_magnitude_handler = (s, e) => VoltageItemMagnitude_PropertyChanged(e);
                _voltage_phase_handler = (s, e) => VoltageItemPhase_PropertyChanged(e);
                (_voltage.Magnitude as INotifyPropertyChanged).PropertyChanged += _voltage_magnitude_handler;
                (_voltage.Phase as INotifyPropertyChanged).PropertyChanged += _voltage_phase_handler;
            }
            #endregion

            // Ranges are recalculated last, after the recomputation above may have changed the
            // magnitudes and phases that the bounds are built from.
            SetMinMax();
            SetFixedPonts(chanels);
        }

        /// <summary>
        /// Returns the item only when exactly one list entry has the requested VirtualType. No
        /// match or several matches give null, which SetAnalogCanels treats as a missing channel.
        /// </summary>
        private AnalogItem GetChanels(VirtualTypeEnum virtualType, IEnumerable<AnalogItem> list)
        {
            IEnumerable<AnalogItem> tmp = list.Where(p => p.VirtualType == virtualType);
            if (tmp.Count() == 1)
            {
                return tmp.First();
            }
            return null;
        }

        /// <summary>
        /// Пересчитывает значения мин и макс для модуля, реальной и мнимой частей.
        /// </summary>
        private void SetMinMax()
        {
            // Builds the largest and smallest current and voltage phasors from the item ranges at
            // their present phases. It then pins the held side to its present value, so only the
            // driven side spans its range. Example: ABC in IConstant with I = 2∠0 and a voltage
            // range of 0..100 gives Z_max = 100/2 = 50 and Z_min = 0. The magnitude bounds become
            // 0..50 and the signed span becomes −50..50.
            if (_current == null || _voltage == null)
            {
                return;
            }
            Complex I_max = Complex.FromPolarCoordinates(_current.Magnitude.Max, _current.Phase.Value);
            Complex I_min = Complex.FromPolarCoordinates(_current.Magnitude.Min, _current.Phase.Value);
            Complex U_max = Complex.FromPolarCoordinates(_voltage.Magnitude.Max, _voltage.Phase.Value);
            Complex U_min = Complex.FromPolarCoordinates(_voltage.Magnitude.Min, _voltage.Phase.Value);
            Complex Z_max = new Complex();
            Complex Z_min = new Complex();
            switch (_type_of_control)
            {
                case TypeOfControlEnum.IConstant:
                    {
                        I_min = Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value);
                        I_max = Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value);
                        break;
                    }
                case TypeOfControlEnum.UConstant:
                    {
                        U_min = Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value);
                        U_max = Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value);
                        break;
                    }
            }
            // GetZFromIU returns zero for a near-zero current. A current range that starts at 0
            // therefore yields Z_min = 0 before the infinity check below runs.
            Z_max = GetZFromIU(I_max, U_max);
            Z_min = GetZFromIU(I_min, U_min);
            double max = Math.Max(Z_max.Magnitude, Z_min.Magnitude);
            // min is simply the negative of max. This symmetric span is what the real and
            // imaginary bounds are built from.
            double min = -Math.Max(Z_max.Magnitude, Z_min.Magnitude);
            // An exactly zero current magnitude at either end makes Z unbounded, which happens in
            // UConstant when the current range starts at 0. Both spans then become infinite, and
            // the square roots below stay infinite.
            if (I_min.Magnitude == 0 || I_max.Magnitude == 0)
            {
                max = double.PositiveInfinity;
                min = double.NegativeInfinity;
            }
            _magnitude.HardMin = 0;
            _magnitude.Min = 0;
            _magnitude.HardMax = max;
            _magnitude.Max = max;

            // The real bounds keep |Z| within max for the present imaginary part: ±√(max² − Im²).
            // Continuing the example with Z = 30∠0, Im is 0, so the real range is −50..50.
            _real.HardMin = min > 0 ? Math.Sqrt(Math.Pow(min, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Imaginary, 2)) : -Math.Sqrt(Math.Pow(min, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Imaginary, 2));
            _real.Min = _real.HardMin;
            _real.HardMax = max > 0 ? Math.Sqrt(Math.Pow(max, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Imaginary, 2)) : -Math.Sqrt(Math.Pow(max, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Imaginary, 2));
            _real.Max = _real.HardMax;

            // The imaginary bounds use the present real part in the same way. With Z = 30∠0 and
            // max = 50 they are ±√(50² − 30²) = ±40.
            _imaginary.HardMin = min > 0 ? Math.Sqrt(Math.Pow(min, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Real, 2)) : -Math.Sqrt(Math.Pow(min, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Real, 2));
            _imaginary.Min = _imaginary.HardMin;
            _imaginary.HardMax = max > 0 ? Math.Sqrt(Math.Pow(max, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Real, 2)) : -Math.Sqrt(Math.Pow(max, 2) - Math.Pow(Complex.FromPolarCoordinates(_magnitude.Value, Phase.Value).Real, 2));
            _imaginary.Max = _imaginary.HardMax;
        }

        /// <summary>
        /// Расчет сопротивления из тока и напряжения.
        /// </summary>
        /// <param name="I">Ток.</param>
        /// <param name="U">Напряжение.</param>
        /// <returns>Значение сопротивления.</returns>
        private Complex GetZFromIU(Complex I, Complex U)
        {
            // A near-zero current returns zero instead of dividing. SetMinMax relies on this and
            // then widens the bounds itself.
            if (Math.Abs(I.Magnitude) < GlobalConstants.epsilon)
            {
                return Complex.Zero;
            }
            switch (_short_circuit)
            {
                case ShortCircuitEnum.AN:
                case ShortCircuitEnum.BN:
                case ShortCircuitEnum.CN:
                    // AN, BN and CN also divide by 1+K0. With the default K0 of 1∠0, U = 60∠0 and
                    // I = 3∠0, this gives 60/(3·2) = 10∠0.
                    return U / (I * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)));
                case ShortCircuitEnum.AB:
                case ShortCircuitEnum.BC:
                case ShortCircuitEnum.CA:
                    // Line faults use twice the current: U = 60∠0 with I = 3∠0 gives Z = 10∠0,
                    // while ABC would give 20∠0.
                    return U / (I * 2);
                case ShortCircuitEnum.ABC:
                    return U / I;
                default:
                    return Complex.Zero;
            }
        }
        #region Обработчики событий измененния каналов, от которых зависит нагрузка.
        /// <summary>
        /// Действия, которые необходимо произвести при изменении значения в модуле канала тока.
        /// </summary>
        /// <param name="e">аргумент.</param>
        private void CurrentItemMagnitude_PropertyChanged(PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals("Value"))
            {
                return;
            }
            // On a task thread the channels are taken as given and Z is derived from them. Off a
            // task thread Z is kept, and the channels are brought back in line with it according
            // to TypeOfControl.
            if (IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    if (!_current.Magnitude.Value.IsZero())
                    {
                        Complex Z = GetImpendanceFromIU(
                            Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value),
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value)
                            );
                        _magnitude.Value = Z.Magnitude;
                        _phase.Value = Z.Phase;
                        Real.Value = Z.Real;
                        Imaginary.Value = Z.Imaginary;
                    }
                    else
                    {
                        // With zero current Z is infinite. The magnitude becomes +∞, and the real
                        // and imaginary parts get signed infinities chosen from the stored phase
                        // after it is brought into (-π, π].
                        _magnitude.Value = double.PositiveInfinity;
                        double phase = Complex.FromPolarCoordinates(1, _phase.Value).Phase;
                        // Angles near 0, π and π/2 lie on the axes, so only one part is infinite
                        // there. For example, a phase of π gives a real part of −∞ and an
                        // imaginary part of 0.
                        if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase) < GlobalConstants.epsilon)
                        {
                            _real.Value = double.PositiveInfinity;
                            _imaginary.Value = 0;
                        }
                        else if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase - Math.PI) < GlobalConstants.epsilon)
                        {
                            _real.Value = double.NegativeInfinity;
                            _imaginary.Value = 0;
                        }
                        else if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase - Math.PI / 2) < GlobalConstants.epsilon)
                        {
                            _real.Value = 0;
                            _imaginary.Value = double.PositiveInfinity;
                        }
                        else if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase - Math.PI * 3 / 2) < GlobalConstants.epsilon)
                        {
                            _real.Value = 0;
                            _imaginary.Value = double.NegativeInfinity;
                        }
                        else if (phase >= 0 && phase <= Math.PI / 2)
                        {
                            _real.Value = double.PositiveInfinity;
                            _imaginary.Value = double.PositiveInfinity;
                        }
                        else if (phase >= Math.PI / 2 && phase <= Math.PI)
                        {
                            _real.Value = double.NegativeInfinity;
                            _imaginary.Value = double.PositiveInfinity;
                        }
                        else if (phase >= -Math.PI && phase <= Correct_BC_Phase)
                        {
                            _real.Value = double.NegativeInfinity;
                            _imaginary.Value = double.NegativeInfinity;
                        }
                        else if (phase >= Correct_BC_Phase && phase <= 0)
                        {
                            _real.Value = double.PositiveInfinity;
                            _imaginary.Value = double.NegativeInfinity;
                        }
                    }
                    // Bounds are refreshed after Z is rewritten, since the real and imaginary
                    // bounds read the new Z.
                    SetMinMax();
                }));
            }
            else
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // In IConstant the new current and the kept Z re-derive the voltage. In
                    // UConstant the current is re-derived from the kept voltage and Z, so an
                    // edited current magnitude is replaced by the value that Z implies.
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant://Если заданн ток, при изменении любого из входных параметров, пересчитываем напряжение и ток.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                    Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                                SetMinMax();
                                break;
                            }
                        case TypeOfControlEnum.UConstant://Если встроено напряжение, при измннении входных данных, пересчитываем сначала ток, если он в допустимом,
                            //даипазоне, напряжение.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                    Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                                SetMinMax();
                                break;
                            }
                    }
                }));
            }
        }

        /// <summary>
        /// Действия, которые необходимо произвести при изменении значения в фазе канала тока.
        /// </summary>
        /// <param name="e">аргумент.</param>
        private void CurrentItemPhase_PropertyChanged(PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals("Value"))
            {
                return;
            }
            // Same split as for the current magnitude: on a task thread Z follows the channels,
            // and off it the channels follow Z.
            if (IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    if (!_current.Magnitude.Value.IsZero())
                    {
                        Complex Z = GetImpendanceFromIU(
                            Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value),
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value)
                            );
                        _magnitude.Value = Z.Magnitude;
                        // A Z of exactly zero has phase 0, so the stored phase is kept rather than
                        // being reset to 0.
                        if (Z != Complex.Zero)
                        {
                            _phase.Value = Z.Phase;
                        }
                        Real.Value = Z.Real;
                        Imaginary.Value = Z.Imaginary;
                    }
                    else
                    {
                        _magnitude.Value = double.PositiveInfinity;
                        double phase = Complex.FromPolarCoordinates(1, _phase.Value).Phase;
                        if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase) < GlobalConstants.epsilon)
                        {
                            _real.Value = double.PositiveInfinity;
                            _imaginary.Value = 0;
                        }
                        else if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase - Math.PI) < GlobalConstants.epsilon)
                        {
                            _real.Value = double.NegativeInfinity;
                            _imaginary.Value = 0;
                        }
                        else if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase - Math.PI / 2) < GlobalConstants.epsilon)
                        {
                            _real.Value = 0;
                            _imaginary.Value = double.PositiveInfinity;
                        }
                        else if (Math.Abs(Complex.FromPolarCoordinates(1, _phase.Value).Phase - Math.PI * 3 / 2) < GlobalConstants.epsilon)
                        {
                            _real.Value = 0;
                            _imaginary.Value = double.NegativeInfinity;
                        }
                        else if (phase >= 0 && phase <= Math.PI / 2)
                        {
                            _real.Value = double.PositiveInfinity;
                            _imaginary.Value = double.PositiveInfinity;
                        }
                        else if (phase >= Math.PI / 2 && phase <= Math.PI)
                        {
                            _real.Value = double.NegativeInfinity;
                            _imaginary.Value = double.PositiveInfinity;
                        }
                        else if (phase >= -Math.PI && phase <= Correct_BC_Phase)
                        {
                            _real.Value = double.NegativeInfinity;
                            _imaginary.Value = double.NegativeInfinity;
                        }
                        else if (phase >= Correct_BC_Phase && phase <= 0)
                        {
                            _real.Value = double.PositiveInfinity;
                            _imaginary.Value = double.NegativeInfinity;
                        }
                    }
                    SetMinMax();
                }));
            }
            else
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // Off a task thread a current phase edit is handled like a magnitude edit.
                    // IConstant re-derives the voltage from the new current. UConstant re-derives
                    // the current from the kept voltage, which also rewrites the edited phase.
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant://Если заданн ток, при изменении любого из входных параметров, пересчитываем напряжение и ток.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                    Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                                SetMinMax();
                                break;
                            }
                        case TypeOfControlEnum.UConstant://Если встроено напряжение, при измннении входных данных, пересчитываем сначала ток, если он в допустимом,
                            //даипазоне, напряжение.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                    Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                                SetMinMax();
                                break;
                            }
                    }
                }));
            }
        }

        /// <summary>
        /// Действия, которые необходимо произвести при изменении значения в модуле канала напряжения.
        /// </summary>
        /// <param name="e">аргумент.</param>
        private void VoltageItemMagnitude_PropertyChanged(PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals("Value"))
            {
                return;
            }
            if (IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // Unlike the current handlers, this one has no zero-current branch. With zero
                    // current, Z stays as it was and only the bounds are refreshed.
                    if (!_current.Magnitude.Value.IsZero())
                    {
                        Complex Z = GetImpendanceFromIU(
                            Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value),
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value)
                            );
                        //Только в случае если все элементы определены.
                        if (!double.IsNaN(Z.Magnitude))
                        {
                            _magnitude.Value = Z.Magnitude;
                        }
                        if (!double.IsNaN(Z.Phase))
                        {
                            _phase.Value = Z.Phase;
                        }
                        if (!double.IsNaN(Z.Real))
                        {
                            Real.Value = Z.Real;
                        }
                        if (!double.IsNaN(Z.Imaginary))
                        {
                            Imaginary.Value = Z.Imaginary;
                        }
                    }
                    SetMinMax();
                }));
            }
            else
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // Off a task thread only UConstant reacts. IConstant has no case here, so a
                    // voltage magnitude edit leaves the current and Z unchanged.
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.UConstant://Если встроено напряжение, при измннении входных данных, пересчитываем сначала ток, если он в допустимом,
                            //даипазоне, напряжение.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                Complex voltage =  Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value);
                                Complex current = Complex.Zero;

                                // The current is derived by the same formulas as in GetCurrent,
                                // but only its magnitude is written back, and only when it moved
                                // by more than GlobalConstants.epsilon. The current phase is left
                                // alone, and no clamp to Current.Magnitude.Max is applied here.
                                // Example on ABC: Z = 10∠0 and U raised to 50 give a current
                                // magnitude of 5.
                                switch (_short_circuit)
                                {
                                    case ShortCircuitEnum.AN:
                                    case ShortCircuitEnum.BN:
                                    case ShortCircuitEnum.CN:
                                        current = voltage / (impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)));
                                        break;
                                    case ShortCircuitEnum.AB:
                                    case ShortCircuitEnum.BC:
                                    case ShortCircuitEnum.CA:
                                        current = voltage / (impendance * 2);
                                        break;
                                    case ShortCircuitEnum.ABC:
                                        current = voltage / (impendance);
                                        break;
                                }

                                if (Math.Abs(current.Magnitude - _current.Magnitude.Value) > GlobalConstants.epsilon)
                                {
                                    _current.Magnitude.Value = current.Magnitude;
                                }
                                SetMinMax();
                                break;
                            }
                    }
                }));
            }
        }

        /// <summary>
        /// Действия, которые необходимо произвести при изменении значения в фазе канала напряжения.
        /// </summary>
        /// <param name="e">аргумент.</param>
        private void VoltageItemPhase_PropertyChanged(PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals("Value"))
            {
                return;
            }
            if (IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // A voltage phase change made on a task thread rewrites all four Z fields when
                    // the current is nonzero. With zero current, Z stays as it was.
                    if (!_current.Magnitude.Value.IsZero())
                    {
                        Complex Z = GetImpendanceFromIU(
                            Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value),
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value)
                            );
                        _magnitude.Value = Z.Magnitude;
                        _phase.Value = Z.Phase;
                        Real.Value = Z.Real;
                        Imaginary.Value = Z.Imaginary;
                    }
                    SetMinMax();
                }));
            }
            else
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // Off a task thread both modes recompute. In IConstant,
                    // IConstant_ClaculateVoltageAndCurrent rotates the current phase until the
                    // derived voltage lands on the newly set voltage phase.
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant://Если заданн ток, при изменении любого из входных параметров, пересчитываем напряжение и ток.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                    Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                                SetMinMax();
                                break;
                            }
                        case TypeOfControlEnum.UConstant://Если встроено напряжение, при измннении входных данных, пересчитываем сначала ток, если он в допустимом,
                            //даипазоне, напряжение.
                            {
                                Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                                UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                    Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                                SetMinMax();
                                break;
                            }
                    }
                }));
            }
        }
        #endregion

        #region Общие обработчики для всех каналов. Также обрабатывается модуль и фаза коэффициента К0.
        #region Модуль.
        /// <summary>
        /// Происходит в момент изменении значения модуля.
        /// </summary>
        internal void OnMagnitudeValueChanging(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            Complex impendance, current, voltage, new_voltage;
            // The candidate magnitude is combined with the stored phase. The resulting voltage
            // (IConstant) or current (UConstant) must stay within the driven item's Min..Max,
            // which is widened by GlobalConstants.epsilon on each side.
            switch (_type_of_control)
            {
                case TypeOfControlEnum.IConstant:
                    //Вычисляем новое сопротивление
                    impendance = Complex.FromPolarCoordinates(e.NewValue, Phase.Value);
                    //Вычисляем новое напряжение.
                    current = Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value);
                    // Example in IConstant on ABC, with I = 2∠0 and a voltage Max of 100. A
                    // candidate of 60 gives 120, which is above Max, so the change is refused. A
                    // candidate of 40 gives 80 and passes.
                    new_voltage = Complex.Zero;
                    switch (_short_circuit)
                    {
                        case ShortCircuitEnum.AN:
                        case ShortCircuitEnum.BN:
                        case ShortCircuitEnum.CN:
                            new_voltage = impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)) * current;
                            break;
                        case ShortCircuitEnum.AB:
                        case ShortCircuitEnum.BC:
                        case ShortCircuitEnum.CA:
                            new_voltage = impendance * 2 * current;
                            break;
                        case ShortCircuitEnum.ABC:
                            new_voltage = impendance * current;
                            break;
                    }
                    if ((new_voltage.Magnitude - GlobalConstants.epsilon) > Voltage.Magnitude.Max)
                    {
                        e.Cancel = true;
                    }
                    if ((new_voltage.Magnitude + GlobalConstants.epsilon) < Voltage.Magnitude.Min)
                    {
                        e.Cancel = true;
                    }
                    break;
                case TypeOfControlEnum.UConstant: //Если напряжение встроенно, то нужно его пересчитать и понять, что поместилось в
                    //допустимый диапазон.
                    //Вычисляем новое сопротивление
                    impendance = Complex.FromPolarCoordinates(e.NewValue, Phase.Value);
                    //Вычисляем новый ток.
                    voltage = Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value);
                    // Example in UConstant on ABC, with U = 100∠0 and a current Max of 5. A
                    // candidate of 10 gives a current of 10 and is refused, while a candidate of
                    // 25 gives 4 and passes.
                    current = Complex.Zero;
                    switch (_short_circuit)
                    {
                        case ShortCircuitEnum.AN:
                        case ShortCircuitEnum.BN:
                        case ShortCircuitEnum.CN:
                            current = voltage / (impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)));
                            break;
                        case ShortCircuitEnum.AB:
                        case ShortCircuitEnum.BC:
                        case ShortCircuitEnum.CA:
                            current = voltage / (impendance * 2);
                            break;
                        case ShortCircuitEnum.ABC:
                            current = voltage / (impendance);
                            break;
                    }
                    // A NaN current, for example from a zero impedance divisor, rejects the
                    // change. The phase veto makes the same NaN check.
                    if (double.IsNaN(current.Magnitude))
                    {
                        e.Cancel = true;
                    }
                    // The range tests run even after the NaN test. A NaN magnitude fails every
                    // comparison, so only the NaN test catches it.
                    if ((current.Magnitude - GlobalConstants.epsilon) > Current.Magnitude.Max)
                    {
                        e.Cancel = true;
                    }
                    if ((current.Magnitude + GlobalConstants.epsilon) < Current.Magnitude.Min)
                    {
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Происходит в момент изменения значения модуля.
        /// </summary>
        internal void OnMagnitudeValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // On a task thread a magnitude change leaves the channels alone. Off a task thread the
            // channels are recomputed from Z, and then the rectangular form is refreshed.
            if (!IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant: //Если ток встроен, пересчет всех параметров в зависимости от тока.
                            Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                                Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                            // The rectangular parts are written through LocalValue, which marks
                            // the change as local and skips any part within
                            // GlobalConstants.epsilon of its stored value.
                            _real.LocalValue = impendance.Real;
                            _imaginary.LocalValue = impendance.Imaginary;
                            break;
                        case TypeOfControlEnum.UConstant:
                            impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                            _real.LocalValue = impendance.Real;
                            _imaginary.LocalValue = impendance.Imaginary;
                            break;
                    }
                }));
            }
        }
        #endregion
        #region Фаза.
        /// <summary>
        /// Происходит в момент изменения фазы.
        /// </summary>
        internal void OnPhaseValueChanging(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // Works like OnMagnitudeValueChanging, but pairs the candidate phase with the stored
            // magnitude.
            Complex impendance, current, voltage, new_voltage;
            switch (_type_of_control)
            {
                case TypeOfControlEnum.IConstant:
                    //Вычисляем новое сопротивление
                    impendance = Complex.FromPolarCoordinates(Magnitude.Value, e.NewValue);
                    //Вычисляем новое напряжение.
                    current = Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value);
                    // The derived magnitude is |Z|·|factor|·|I| (or |U|/(|Z|·|factor|) in
                    // UConstant), which does not depend on Z's phase. This check therefore refuses
                    // a phase only when that magnitude is already out of range, or when it is NaN.
                    new_voltage = Complex.Zero;
                    switch (_short_circuit)
                    {
                        case ShortCircuitEnum.AN:
                        case ShortCircuitEnum.BN:
                        case ShortCircuitEnum.CN:
                            new_voltage = impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)) * current;
                            break;
                        case ShortCircuitEnum.AB:
                        case ShortCircuitEnum.BC:
                        case ShortCircuitEnum.CA:
                            new_voltage = impendance * 2 * current;
                            break;
                        case ShortCircuitEnum.ABC:
                            new_voltage = impendance * current;
                            break;
                    }
                    if ((new_voltage.Magnitude - GlobalConstants.epsilon) > Voltage.Magnitude.Max)
                    {
                        e.Cancel = true;
                    }
                    if ((new_voltage.Magnitude + GlobalConstants.epsilon) < Voltage.Magnitude.Min)
                    {
                        e.Cancel = true;
                    }
                    break;
                case TypeOfControlEnum.UConstant: //Если напряжение встроенно, то нужно его пересчитать и понять, что поместилось в
                    //допустимый диапазон.
                    //Вычисляем новое сопротивление
                    impendance = Complex.FromPolarCoordinates(Magnitude.Value, e.NewValue);
                    //Вычисляем новый ток.
                    voltage = Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value);
                    current = Complex.Zero;
                    switch (_short_circuit)
                    {
                        case ShortCircuitEnum.AN:
                        case ShortCircuitEnum.BN:
                        case ShortCircuitEnum.CN:
                            current = voltage / (impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)));
                            break;
                        case ShortCircuitEnum.AB:
                        case ShortCircuitEnum.BC:
                        case ShortCircuitEnum.CA:
                            current = voltage / (impendance * 2);
                            break;
                        case ShortCircuitEnum.ABC:
                            current = voltage / (impendance);
                            break;
                    }
                    if (double.IsNaN(current.Magnitude))
                    {
                        e.Cancel = true;
                    }
                    if ((current.Magnitude - GlobalConstants.epsilon) > Current.Magnitude.Max)
                    {
                        e.Cancel = true;
                    }
                    if ((current.Magnitude + GlobalConstants.epsilon) < Current.Magnitude.Min)
                    {
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Происходит в момент изменения фазы.
        /// </summary>
        internal void OnPhaseValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // On a task thread a phase change leaves the channels alone. Off a task thread the
            // channels are recomputed from the new polar Z, and then the real and imaginary parts
            // follow.
            if (!IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant: //Если ток встроен, пересчет всех параметров в зависимости от тока.
                            Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance, 
                                Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                            _real.LocalValue = impendance.Real;
                            _imaginary.LocalValue = impendance.Imaginary;
                            break;
                        case TypeOfControlEnum.UConstant:
                            impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                            _real.LocalValue = impendance.Real;
                            _imaginary.LocalValue = impendance.Imaginary;
                            break;
                    }
                }));
            }
        }
        #endregion
        #region Частота.
        /// <summary>
        /// Происходит в момент изменения частоты.
        /// </summary>
        internal void OnFreqValueChanging(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
        }

        /// <summary>
        /// Происходит в момент изменения частоты.
        /// </summary>
        internal void OnFreqValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
        }
        #endregion
        #region Реальная часть.
        /// <summary>
        /// Происходит в момент изменения реальной части импеданса.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnRealValueChanging(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            //Вычисляем модуль и фазу нового импеданса.
            Complex impendance = new Complex(e.NewValue, _imaginary.Value);
            //Возможность задания модуля нового импеданса.
            AnalogData.AnalogDataEventArgs event_magnitude = new AnalogData.AnalogDataEventArgs(impendance.Magnitude, Magnitude.Value);
            // The candidate Z is tested in two halves: first its magnitude against the stored
            // phase, then its phase against the stored magnitude. Either refusal refuses the real
            // part. Example: a new real part of 3 with an imaginary part of 4 tests magnitude 5
            // and phase ≈0.927 rad.
            OnMagnitudeValueChanging(sender, event_magnitude);
            if (event_magnitude.Cancel)
            {
                e.Cancel = true;
                return;
            }
            //Возможность задания фазы нового импеданса.
            AnalogData.AnalogDataEventArgs event_phase = new AnalogData.AnalogDataEventArgs(impendance.Phase, Phase.Value);
            OnPhaseValueChanging(sender, event_phase);
            if (event_phase.Cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Происходит в момент изменения реальной части импеданса.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnRealValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // The real part has already passed OnRealValueChanging. Off a task thread the polar
            // form is rebuilt and the channels are recomputed; on a task thread nothing else
            // changes.
            if (!IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // Magnitude and phase are rebuilt from the new rectangular pair first, through
                    // LocalValue, so the recomputation below reads Z in polar form. Real 3 with
                    // imaginary 4 gives magnitude 5 and phase ≈0.927 rad.
                    Complex impendance = new Complex(e.IsLocal ? _real.Value : _real.Value, _imaginary.Value);
                    _magnitude.LocalValue = impendance.Magnitude;
                    _phase.LocalValue = impendance.Phase;
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant: //Если ток встроен, пересчет всех параметров в зависимости от тока.
                            Complex tmp = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            IConstant_ClaculateVoltageAndCurrent(_short_circuit, tmp,
                                Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                            // Writing the rectangular parts back from the polar form keeps both
                            // forms of Z matching after the round trip. LocalValue skips them when
                            // they have not moved.
                            _real.LocalValue = tmp.Real;
                            _imaginary.LocalValue = tmp.Imaginary;
                            break;
                        case TypeOfControlEnum.UConstant:
                            tmp = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            UConstant_ClaculateVoltageAndCurrent(_short_circuit, tmp,
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                            _real.LocalValue = tmp.Real;
                            _imaginary.LocalValue = tmp.Imaginary;
                            break;
                    }
                }));
            }
        }
        #endregion
        #region Мнимая часть.
        /// <summary>
        /// Происходит в момент изменения мнимой части импеданса.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnImaginaryValueChanging(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            //Вычисляем модуль и фазу нового импеданса.
            Complex impendance = new Complex(_real.Value, e.NewValue);
            //Возможность задания модуля нового импеданса.
            AnalogData.AnalogDataEventArgs event_magnitude = new AnalogData.AnalogDataEventArgs(impendance.Magnitude, Magnitude.Value);
            // Same two-stage test as for the real part, built from the stored real part and the
            // candidate imaginary part.
            OnMagnitudeValueChanging(sender, event_magnitude);
            if (event_magnitude.Cancel)
            {
                e.Cancel = true;
                return;
            }
            //Возможность задания фазы нового импеданса.
            AnalogData.AnalogDataEventArgs event_phase = new AnalogData.AnalogDataEventArgs(impendance.Phase, Phase.Value);
            OnPhaseValueChanging(sender, event_phase);
            if (event_phase.Cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Происходит в момент изменения мнимой части импеданса.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnImaginaryValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            if (!IsTaskThread)
            {
                WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
                {
                    // Same as OnRealValueChanged: the polar form is rebuilt from the stored real
                    // part and the new imaginary part, then the channels are recomputed.
                    Complex impendance = new Complex(_real.Value, e.IsLocal ? _imaginary.Value : _imaginary.Value);
                    _magnitude.LocalValue = impendance.Magnitude;
                    _phase.LocalValue = impendance.Phase;
                    switch (_type_of_control)
                    {
                        case TypeOfControlEnum.IConstant: //Если ток встроен, пересчет всех параметров в зависимости от тока.
                            Complex tmp = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            IConstant_ClaculateVoltageAndCurrent(_short_circuit, tmp,
                                Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                            _real.LocalValue = tmp.Real;
                            _imaginary.LocalValue = tmp.Imaginary;
                            break;
                        case TypeOfControlEnum.UConstant:
                            tmp = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                            UConstant_ClaculateVoltageAndCurrent(_short_circuit, tmp,
                            Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                            _real.LocalValue = tmp.Real;
                            _imaginary.LocalValue = tmp.Imaginary;
                            break;
                    }
                }));
            }
        }
        #endregion
        #region Коэффициент К0.
        /// <summary>
        /// Происходит в момент изменения модуля коэффициента К0.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnK0MagnitudeValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // Only the current item is checked here. Unlike the Z magnitude and phase handlers,
            // the recomputation is queued on any thread. Only the AN, BN and CN formulas read K0.
            if (_current == null)
            {
                return;
            }
            WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
            {
                switch (_type_of_control)
                {
                    case TypeOfControlEnum.IConstant: //Если ток встроен, пересчет всех параметров в зависимости от тока.
                        Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                        IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                            Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                        _real.LocalValue = impendance.Real;
                        _imaginary.LocalValue = impendance.Imaginary;
                        break;
                    case TypeOfControlEnum.UConstant:
                        impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                        UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                        Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                        _real.LocalValue = impendance.Real;
                        _imaginary.LocalValue = impendance.Imaginary;
                        break;
                }
            } ));
        }

        /// <summary>
        /// Происходит в момент изменения фазы коэффициента К0.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnK0PhaseValueChanging(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // Rejected with a message when the candidate K0, using the current K0 magnitude,
            // makes 1+K0 zero.
            if ((Complex.One + Complex.FromPolarCoordinates(K0Magnitude.Value, e.NewValue)).Magnitude < GlobalConstants.epsilon)
            {
                // For example, a K0 magnitude of 1 with a phase of π gives 1 + (−1) = 0 and is
                // refused. A K0 magnitude of −1 is refused at phase 0.
                DranoVan.Windows.Core.MessageBox.Show("Недопустимое значение коэффициента Ko.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Происходит в момент изменения фазы коэффициента К0.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргумент.</param>
        internal void OnK0PhaseValueChanged(AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            // It stops early when no channel is bound, as the constructor sets the K0 phase before
            // SetAnalogCanels binds the channels.
            if (_current == null || _voltage == null)
            {
                return;
            }
            // Same recomputation as for the K0 magnitude, also queued on any thread.
            WaitQueueUserTask(new RetBase.Threading.UserTask(() =>
            {
                switch (_type_of_control)
                {
                    case TypeOfControlEnum.IConstant: //Если ток встроен, пересчет всех параметров в зависимости от тока.
                        Complex impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                        IConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                            Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
                        _real.LocalValue = impendance.Real;
                        _imaginary.LocalValue = impendance.Imaginary;
                        break;
                    case TypeOfControlEnum.UConstant:
                        impendance = Complex.FromPolarCoordinates(Magnitude.Value, Phase.Value);
                        UConstant_ClaculateVoltageAndCurrent(_short_circuit, impendance,
                        Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                        _real.LocalValue = impendance.Real;
                        _imaginary.LocalValue = impendance.Imaginary;
                        break;
                }
            }));
        }
        #endregion
        #endregion

        /// <summary>
        /// Вычисление напряжения по току и сопротивлению.
        /// </summary>
        /// <param name="short_circuit">Вид повреждения.</param>
        /// <param name="impendance">Сопротивление.</param>
        /// <param name="current">Ток</param>
        /// <returns>Напряжение</returns>
        private Complex GetVoltage(ShortCircuitEnum short_circuit, Complex impendance, Complex current)
        {
            // Multiplies Z by 1+K0 for AN, BN and CN, by 2 for line faults and by 1 for ABC; any
            // other kind gives zero. Example on ABC: Z = 10∠30° with I = 2∠0 gives 20∠30°.
            switch (short_circuit)
            {
                case ShortCircuitEnum.AN:
                case ShortCircuitEnum.BN:
                case ShortCircuitEnum.CN:
                    return impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)) * current;
                case ShortCircuitEnum.AB:
                case ShortCircuitEnum.BC:
                case ShortCircuitEnum.CA:
                    return impendance * 2 * current;
                case ShortCircuitEnum.ABC:
                    return impendance * current;
                default:
                    return Complex.Zero;
            }
        }

        /// <summary>
        /// Вычисление тока по напряжению и сопротивлению.
        /// </summary>
        /// <param name="short_circuit">Вид повреждения.</param>
        /// <param name="impendance">Сопротивление.</param>
        /// <param name="voltage">Напряжение</param>
        /// <returns>Ток</returns>
        private Complex GetCurrent(ShortCircuitEnum short_circuit, Complex impendance, Complex voltage)
        {
            // Divides by the same factors that GetVoltage multiplies by, so GetCurrent of
            // GetVoltage gives back the original current up to rounding when the factor is
            // nonzero. Any other kind gives zero.
            switch (_short_circuit)
            {
                case ShortCircuitEnum.AN:
                case ShortCircuitEnum.BN:
                case ShortCircuitEnum.CN:
                    return voltage / (impendance * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)));
                case ShortCircuitEnum.AB:
                case ShortCircuitEnum.BC:
                case ShortCircuitEnum.CA:
                    return voltage / (impendance * 2);
                case ShortCircuitEnum.ABC:
                    return voltage / (impendance);
                default:
                    return Complex.Zero;
            }
        }

        /// <summary>
        /// Вычисляет ток, который встроен. Напряжение корректруется исходя из него.
        /// </summary>
        /// <param name="short_circuit">Вид повреждения.</param>
        /// <param name="impendance">Комплексный импеданс.</param>
        /// <param name="current">Комплексный ток.</param>
        private void IConstant_ClaculateVoltageAndCurrent(ShortCircuitEnum short_circuit, Complex impendance, Complex current)
        {
            // Derives the voltage from Z and the held current. If it would exceed the voltage Max,
            // the voltage magnitude is pinned at Max and the current is re-derived from that
            // voltage at the voltage item's present phase, so the held current gives way. Example
            // on ABC: Z = 60∠0 and I = 2∠0 with a Max of 100 give a voltage of 100 and a current
            // ≈1.667.
            Complex voltage = GetVoltage(_short_circuit, impendance, current);
            if (voltage.Magnitude > Voltage.Magnitude.Max + GlobalConstants.epsilon)
            {
                _voltage.Magnitude.Value = Voltage.Magnitude.Max;
                current = GetCurrent(_short_circuit, impendance, Complex.FromPolarCoordinates(Voltage.Magnitude.Value, Voltage.Phase.Value));
                _current.Magnitude.Value = current.Magnitude;
                _current.Phase.Value = current.Phase;
                voltage = Complex.FromPolarCoordinates(Voltage.Magnitude.Value, Voltage.Phase.Value);
            }
            // On the clamped path this line writes the clamped voltage magnitude again.
            _voltage.Magnitude.Value = voltage.Magnitude;
            // The voltage item's phase is kept, and the current is rotated by the difference
            // between the stored and the derived voltage phase. Example on ABC: Z = 10∠30°, I =
            // 2∠0 and a stored phase of 0 give 20∠30°, a difference of −30°, a current of 2∠−30°
            // and a voltage of 20∠0.
            double phase_diff = _voltage.Phase.Value - voltage.Phase;
            // A voltage of exactly zero has phase 0, so the rotation still runs. Its magnitude
            // tests then keep the exception check below from firing.
            if (Math.Abs(phase_diff) > GlobalConstants.epsilon || voltage == Complex.Zero)
            {
                _current.Phase.Value = Complex.FromPolarCoordinates(1, _current.Phase.Value + phase_diff).Phase;
                voltage = GetVoltage(short_circuit, impendance, Complex.FromPolarCoordinates(Current.Magnitude.Value, Current.Phase.Value));
                // After the rotation, the re-derived voltage must sit on the stored phase whenever
                // both magnitudes are nonzero; otherwise an exception is thrown.
                if (Math.Abs(_voltage.Magnitude.Value) > GlobalConstants.epsilon && voltage.Magnitude > GlobalConstants.epsilon &&
                    Math.Abs(Complex.FromPolarCoordinates(1, _voltage.Phase.Value - voltage.Phase).Phase) > GlobalConstants.epsilon)
                {
                    throw new Exception("Ошибка расчета");
                }
                // Only the magnitude can still differ at this point, and it is written only when
                // it moved by more than GlobalConstants.epsilon.
                if (Math.Abs(_voltage.Magnitude.Value - voltage.Magnitude) > GlobalConstants.epsilon)
                {
                    _voltage.Magnitude.Value = voltage.Magnitude;
                }
            }
        }

        /// <summary>
        /// Вычисляет напряжение, которое встроено. Ток корректрируется исходя из него.
        /// </summary>
        /// <param name="short_circuit">Вид повреждения.</param>
        /// <param name="impendance">Комплексный импеданс.</param>
        /// <param name="voltage">Комплексный напряжение.</param>
        private void UConstant_ClaculateVoltageAndCurrent(ShortCircuitEnum short_circuit, Complex impendance, Complex voltage)
        {
            // Derives the current from Z and the held voltage. Above the current Max, the current
            // magnitude is pinned at Max and the voltage is re-derived from it at the current
            // item's present phase. Example on ABC: U = 100∠0, Z = 10∠0 and a Max of 5 give a
            // current of 5 and a voltage of 50.
            Complex current = GetCurrent(_short_circuit, impendance, voltage);
            if (current.Magnitude > Current.Magnitude.Max + GlobalConstants.epsilon)
            {
                _current.Magnitude.Value = Current.Magnitude.Max;
                voltage = GetVoltage(_short_circuit, impendance, Complex.FromPolarCoordinates(Current.Magnitude.Value, Current.Phase.Value));
                _voltage.Magnitude.Value = voltage.Magnitude;
                _voltage.Phase.Value = voltage.Phase;
                current = Complex.FromPolarCoordinates(Current.Magnitude.Value, Current.Phase.Value);
            }
            // On the clamped path these lines write the clamped current again.
            _current.Magnitude.Value = current.Magnitude;
            _current.Phase.Value = current.Phase;
        }

        /// <summary>
        /// Вычисление сопротивления из тока и напряжения.
        /// </summary>
        /// <param name="I">Ток.</param>
        /// <param name="U">Напряжение.</param>
        /// <returns>Значение сопротивления.</returns>
        private Complex GetImpendanceFromIU(Complex I, Complex U)
        {
            // There is no near-zero current guard here, unlike in GetZFromIU. The channel handlers
            // call this method only after checking that the current magnitude is not zero.
            switch (_short_circuit)
            {
                case ShortCircuitEnum.AN:
                case ShortCircuitEnum.BN:
                case ShortCircuitEnum.CN:
                    return U / (I * (Complex.One + Complex.FromPolarCoordinates(_k0_magnitude.Value, _k0_phase.Value)));
                case ShortCircuitEnum.AB:
                case ShortCircuitEnum.BC:
                case ShortCircuitEnum.CA:
                    return U / (I * 2);
                case ShortCircuitEnum.ABC:
                    return U / (I);
                default:
                    return Complex.Zero;
            }
        }
    }
}
