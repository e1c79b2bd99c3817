/*
 * Links a power view to the current and voltage channels of the loop that a fault type picks.
 * SetAnalogCanels chooses one current item and one voltage item, computes power from them and
 * subscribes to their Magnitude, Phase and Freq, so a channel change runs CalculatePower again.
 * Edits to the AnalogPowerData values go the other way: OnValueChanged calls SetPower, which
 * writes a new current and then computes power again. LocalValue and the _calculating flag stop
 * the two directions from triggering each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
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
    /// Мощность по току и напряжению петли, выбранной видом повреждения:
    /// S = U·conj(I), P = Re S, Q = Im S. Изменение полной мощности (модуль, угол) или активной
    /// мощности при неизменном напряжении пересчитывает ток; изменение тока или напряжения
    /// пересчитывает мощность. Углы - в радианах.
    /// </summary>
    [Magic]
    public class PowerItem : BaseItem, IDisposable
    {
        #region Данные
        /// <summary>
        /// Величина мощности, изменения которой пересчитывают ток
        /// </summary>
        public class AnalogPowerData : VirtualAnalogData
        {
            /// <summary>
            /// Back-reference used to tell which power value changed. Once disposed it is null, and
            /// OnValueChanged then does no recalculation.
            /// </summary>
            private PowerItem _parent;

            public PowerItem Parent { get { return _parent; } }

            public AnalogPowerData(PowerItem parent)
                : base(null)
            {
                _parent = parent;
            }

            /// <summary>
            /// True only while LocalValue writes, so OnValueChanged skips the back-calculation for
            /// values the parent computed itself.
            /// </summary>
            private bool _local = false;

            /// <summary>
            /// Запись значения без пересчёта тока
            /// </summary>
            public double LocalValue
            {
                set
                {
                    // A change smaller than epsilon is ignored, so writing back the same computed
                    // power raises no change event.
                    if (Math.Abs(Value - value) < GlobalConstants.epsilon)
                        return;
                    _local = true;
                    base.Value = value;
                    _local = false;
                }
            }

            protected override void OnValueChanged(AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnValueChanged(sender, e);
                if (_parent == null || _local)
                    return;
                // Magnitude and Phase are combined as a polar pair: |S| = 5 at angle 0.6435 gives
                // S ≈ 4 + 3i. RealPower and ReactivePower already give the rectangular form. Freq
                // is only passed on to the channels.
                if (sender == _parent.Magnitude || sender == _parent.Phase)
                    _parent.SetPower(Complex.FromPolarCoordinates(_parent.Magnitude.Value, _parent.Phase.Value));
                else if (sender == _parent.RealPower)
                    _parent.SetPower(new Complex(_parent.RealPower.Value, _parent.ReactivePower.Value));
                else if (sender == _parent.ReactivePower)
                    _parent.SetPower(new Complex(_parent.RealPower.Value, _parent.ReactivePower.Value));
                else if (sender == _parent.Freq)
                    _parent.SetFreq(_parent.Freq.Value);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    _parent = null;
            }
        }
        #endregion

        #region Поля
        /// <summary>
        /// Default fault AN; SetAnalogCanels maps it to the phase A loop.
        /// </summary>
        private ShortCircuitEnum _short_circuit = ShortCircuitEnum.AN;
        private AnalogItemsTypeSelectorConverter _sh_current_converter = new AnalogItemsTypeSelectorConverter();
        private AnalogItemsTypeSelectorConverter _sh_voltage_converter = new AnalogItemsTypeSelectorConverter();
        private AnalogPowerData _magnitude;
        private AnalogPowerData _phase;
        private AnalogPowerData _freq;
        private AnalogPowerData _real;
        private AnalogPowerData _reactive;
        private AnalogItem _current;
        private AnalogItem _voltage;
        private IEnumerable<IAnalogChanel> _chanels;
        /// <summary>
        /// True while SetPower writes the current, so the channel change events this causes do not
        /// recompute power halfway; SetPower recomputes once at the end.
        /// </summary>
        private bool _calculating = false;
        #endregion

        /// <summary>
        /// Ranges: magnitude from 0 to +∞, angle from −2π to 2π, P and Q unbounded; frequency keeps
        /// the base defaults.
        /// </summary>
        private PowerItem()
        {
            _magnitude = new AnalogPowerData(this);
            _magnitude.HardMin = 0;
            _magnitude.Min = 0;
            _magnitude.HardMax = double.PositiveInfinity;
            _magnitude.Max = double.PositiveInfinity;

            _phase = new AnalogPowerData(this);
            _phase.Min = -Math.PI * 2;
            _phase.HardMin = -Math.PI * 2;
            _phase.Max = Math.PI * 2;
            _phase.HardMax = Math.PI * 2;

            _freq = new AnalogPowerData(this);

            _real = new AnalogPowerData(this);
            _real.HardMin = double.NegativeInfinity;
            _real.Min = double.NegativeInfinity;
            _real.HardMax = double.PositiveInfinity;
            _real.Max = double.PositiveInfinity;

            _reactive = new AnalogPowerData(this);
            _reactive.HardMin = double.NegativeInfinity;
            _reactive.Min = double.NegativeInfinity;
            _reactive.HardMax = double.PositiveInfinity;
            _reactive.Max = double.PositiveInfinity;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="chanels">Список каналов.</param>
        public PowerItem(IEnumerable<IAnalogChanel> chanels)
            : this()
        {
            // Selecting the channels here also computes the first power values, if the default AN
            // loop is found.
            SetChanels(chanels);
        }

        /// <summary>
        /// Задает новый список каналов.
        /// </summary>
        /// <param name="chanels">Список каналов.</param>
        internal void SetChanels(IEnumerable<IAnalogChanel> chanels)
        {
            // Kept so that a later ShortCircuit change can select again from the same channels.
            _chanels = chanels;
            SetAnalogCanels(chanels);
        }

        #region Свойства
        public ShortCircuitEnum ShortCircuit
        {
            get { return _short_circuit; }
            set
            {
                if (_short_circuit != value)
                {
                    _short_circuit = value;
                    // Selecting again disposes the old current and voltage items and picks new
                    // ones for the new loop.
                    SetAnalogCanels(_chanels);
                    RaisePropertyChanged("ShortCircuit");
                }
            }
        }

        /// <summary>
        /// Модуль полной мощности |S|
        /// </summary>
        public IAnalogData Magnitude { get { return _magnitude; } }
        /// <summary>
        /// Угол полной мощности (между напряжением и током)
        /// </summary>
        public IAnalogData Phase { get { return _phase; } }
        public IAnalogData Freq { get { return _freq; } }
        /// <summary>
        /// Активная мощность P
        /// </summary>
        public IAnalogData RealPower { get { return _real; } }
        /// <summary>
        /// Реактивная мощность Q
        /// </summary>
        public IAnalogData ReactivePower { get { return _reactive; } }
        public AnalogItem Current { get { return _current; } }
        public AnalogItem Voltage { get { return _voltage; } }
        #endregion

        #region Расчёт
        /// <summary>
        /// S = U·conj(I)
        /// </summary>
        internal static Complex GetPower(Complex voltage, Complex current)
        {
            // Example: U = 10∠0 and I = 0.5∠−0.6435 give S = 10 · 0.5∠0.6435 = 4 + 3i, that is P =
            // 4 and Q = 3.
            return voltage * Complex.Conjugate(current);
        }

        /// <summary>
        /// Ток, дающий мощность S при напряжении U: I = conj(S / U); при нулевом напряжении - 0
        /// </summary>
        internal static Complex GetCurrent(Complex power, Complex voltage)
        {
            // Dividing by a near-zero voltage would give huge or undefined values, so zero current
            // is returned below epsilon.
            if (voltage.Magnitude < GlobalConstants.epsilon)
                return Complex.Zero;
            // Example: S = 4 + 3i and U = 10∠0 give S/U = 0.4 + 0.3i, so I = 0.4 − 0.3i, with
            // magnitude 0.5 and angle −0.6435 rad.
            return Complex.Conjugate(power / voltage);
        }

        private void SetPower(Complex power)
        {
            // Nothing can be written without both loop items. The flag also blocks re-entry from
            // the current's own change events.
            if (_current == null || _voltage == null || _calculating)
                return;
            _calculating = true;
            try
            {
                Complex current = GetCurrent(power, Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value));
                // Magnitude is written before phase. Each write can raise the channel's change
                // event, and Chanel_PropertyChanged ignores it while the flag is up.
                _current.Magnitude.Value = current.Magnitude;
                _current.Phase.Value = current.Phase;
            }
            finally
            {
                _calculating = false;
            }
            // Runs after the flag drops, so all power values, including the ones not edited, match
            // the new current. For example, editing |S| also updates P and Q.
            CalculatePower();
        }

        private void SetFreq(double freq)
        {
            // Both channels get the frequency. The power's own Freq is then refreshed from the
            // voltage channel in CalculatePower.
            if (_current != null)
                _current.Freq.Value = freq;
            if (_voltage != null)
                _voltage.Freq.Value = freq;
        }

        /// <summary>
        /// Мощность по текущим току и напряжению (без обратного пересчёта тока)
        /// </summary>
        private void CalculatePower()
        {
            if (_current == null || _voltage == null)
                return;
            // Both phasors are rebuilt from magnitude and angle with FromPolarCoordinates, so
            // channel angles must be in radians.
            Complex s = GetPower(Complex.FromPolarCoordinates(_voltage.Magnitude.Value, _voltage.Phase.Value),
                                 Complex.FromPolarCoordinates(_current.Magnitude.Value, _current.Phase.Value));
            // LocalValue writes keep these results from being fed back into SetPower.
            _magnitude.LocalValue = s.Magnitude;
            _phase.LocalValue = s.Phase;
            _real.LocalValue = s.Real;
            _reactive.LocalValue = s.Imaginary;
            _freq.LocalValue = _voltage.Freq.Value;
        }

        private void Chanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes count. During SetPower the flag suppresses them, because SetPower
            // computes power itself afterwards.
            if (e.PropertyName == "Value" && !_calculating)
                CalculatePower();
        }

        private void Subscribe(AnalogItem item, bool subscribe)
        {
            if (item == null)
                return;
            // Only data objects that implement INotifyPropertyChanged are wired. The same list is
            // used to unhook, so subscribe and unsubscribe stay symmetric.
            foreach (IAnalogData data in new[] { item.Magnitude, item.Phase, item.Freq })
            {
                INotifyPropertyChanged n = data as INotifyPropertyChanged;
                if (n == null)
                    continue;
                if (subscribe)
                    n.PropertyChanged += Chanel_PropertyChanged;
                else
                    n.PropertyChanged -= Chanel_PropertyChanged;
            }
        }

        /// <summary>
        /// Ток и напряжение петли выбранного вида повреждения
        /// </summary>
        private void SetAnalogCanels(IEnumerable<IAnalogChanel> chanels)
        {
            // Old items are unhooked before they are disposed, so no handler is left on disposed
            // data.
            Subscribe(_current, false);
            Subscribe(_voltage, false);
            if (_current != null)
                _current.Dispose();
            if (_voltage != null)
                _voltage.Dispose();
            _current = null;
            _voltage = null;

            if (chanels == null)
                return;

            // The channels are split by Type here (0 for current, 1 for voltage), then passed with
            // the source type and fault to the converter, and the result is cast to a list of
            // AnalogItem.
            IList<AnalogItem> current_list = _sh_current_converter.Convert(new object[] {
                chanels.Where(p => p.Type == 0),
                SourceTypeEnum.Current,
                ShortCircuit}, typeof(IList<AnalogItem>), null, System.Globalization.CultureInfo.CurrentCulture) as IList<AnalogItem>;
            IList<AnalogItem> voltage_list = _sh_voltage_converter.Convert(new object[] {
                chanels.Where(p => p.Type == 1),
                SourceTypeEnum.Voltage,
                ShortCircuit}, typeof(IList<AnalogItem>), null, System.Globalization.CultureInfo.CurrentCulture) as IList<AnalogItem>;

            // Fault types outside this switch, such as Singl or Symmetrical, leave virtualType
            // null. No loop is then chosen, and Current and Voltage stay null.
            VirtualTypeEnum? virtualType = null;
            switch (ShortCircuit)
            {
                case ShortCircuitEnum.AN: virtualType = VirtualTypeEnum.PahseA; break;
                case ShortCircuitEnum.BN: virtualType = VirtualTypeEnum.PahseB; break;
                case ShortCircuitEnum.CN: virtualType = VirtualTypeEnum.PahseC; break;
                case ShortCircuitEnum.AB: virtualType = VirtualTypeEnum.LineAB; break;
                case ShortCircuitEnum.BC: virtualType = VirtualTypeEnum.LineBC; break;
                case ShortCircuitEnum.CA: virtualType = VirtualTypeEnum.LineCA; break;
                case ShortCircuitEnum.ABC: virtualType = VirtualTypeEnum.ABC; break;
            }
            if (virtualType == null || current_list == null || voltage_list == null)
                return;

            // A loop is accepted only when exactly one item has the wanted virtual type. None or
            // several leave the field null and skip the rest.
            _current = current_list.Where(p => p.VirtualType == virtualType.Value).Count() == 1 ? current_list.First(p => p.VirtualType == virtualType.Value) : null;
            _voltage = voltage_list.Where(p => p.VirtualType == virtualType.Value).Count() == 1 ? voltage_list.First(p => p.VirtualType == virtualType.Value) : null;
            if (_current == null || _voltage == null)
                return;

            // First power comes from the new pair; only after that are handlers attached and
            // bindings told that Voltage and Current changed.
            CalculatePower();
            Subscribe(_current, true);
            Subscribe(_voltage, true);
            RaisePropertyChanged("Voltage");
            RaisePropertyChanged("Current");
        }

        /// <summary>
        /// Задает фазу напряжения, исходя из заданного вида повреждения (как у ImpendanceItem).
        /// </summary>
        internal void ResetVoltagePhase()
        {
            if (_voltage == null)
                return;
            // Line faults get the Correct_*_Phase angles; every other fault type sets a voltage
            // angle of zero.
            switch (ShortCircuit)
            {
                case ShortCircuitEnum.AB:
                    _voltage.Phase.Value = Correct_AB_Phase;
                    break;
                case ShortCircuitEnum.BC:
                    _voltage.Phase.Value = Correct_BC_Phase;
                    break;
                case ShortCircuitEnum.CA:
                    // Passing the angle through a unit phasor brings it into the range (−π, π];
                    // for instance, 4 rad becomes about −2.28 rad.
                    _voltage.Phase.Value = Complex.FromPolarCoordinates(1, Correct_CA_Phase).Phase;
                    break;
                default:
                    _voltage.Phase.Value = 0;
                    break;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // After base cleanup, the current and voltage items are unhooked and disposed, the
            // same steps SetAnalogCanels takes before it selects again.
            base.Dispose(disposing);
            if (disposing)
            {
                Subscribe(_current, false);
                Subscribe(_voltage, false);
                if (_current != null)
                    _current.Dispose();
                if (_voltage != null)
                    _voltage.Dispose();
                _current = null;
                _voltage = null;
            }
        }
    }
}
