/*
 * Keeps an editor item's magnitude, phase and frequency in step with up to five analog channels
 * (phases A, B, C, N and DC), shown as the view VirtualTypeEnum picks: one phase, a line pair, a
 * sequence value or the ABC set. Channel PropertyChanged events reach per-phase handlers, which
 * drop echoes of the item's own value under lock(this) and then queue a UserTask that recomputes
 * the item. Edits to the nested AnalogData values come back through the OnMagnitudeValue,
 * OnPhaseValue and OnFreqValue methods, which write to the channels as the ShortCircuitEnum mode
 * requires. Sibling items in the Summetrical and Line properties share those channels.
 */
using RetBase.NotifyPropertyChanged;
using RetBase.Sequencer;
using RetBase.Threading;
using RetBase.Tools;
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Numerics;

namespace DalriRex.AnalogOutput.ViewModel
{
    /// <summary>
    /// An item owns its three AnalogData values, and their parent points back to it. It does not
    /// own the channels. It subscribes to them and writes Amp, Angle and Freq into them, so several
    /// items built over the same channels see each other's writes as ordinary channel events. Most
    /// writes go through queued UserTasks, so callers should not expect an item's values to be
    /// settled when a channel setter returns.
    /// </summary>
    public class AnalogItem : BaseItem, IDisposable
    {
        /// <summary>
        /// 120 degrees in radians, about 2.0944. It rotates one phase angle onto the next. The sum
        /// always passes through Complex.FromPolarCoordinates(1, x).Phase, so the stored angle
        /// stays in the range -π to π.
        /// </summary>
        internal const double math_120dg = 120 * Math.PI / 180;
        /// <summary>
        /// 90 degrees in radians, about 1.5708. Line-to-line views use it to put the line angle a
        /// quarter turn away from the phase the line does not touch.
        /// </summary>
        internal const double math_90dg = 90 * Math.PI / 180;

        /// <summary>
        /// The three values the editor binds to. The private constructor creates them and Dispose
        /// sets them to null, which is why the DC handlers and ResetValue test them for null before
        /// use.
        /// </summary>
        private AnalogData _magnitude;
        private AnalogData _phase;
        private AnalogData _freq;

        /// <summary>
        /// Display name. The constructor fills it, and PhasePropertyChanged refreshes it when a
        /// single-phase item's channel is renamed.
        /// </summary>
        private string _name = String.Empty;

        /// <summary>
        /// One slot per phase index, filled by the first non-null channel with that Phase value. A
        /// null slot means the phase is absent, and most formulas then use Complex.Zero or
        /// math_100_sqrt3 in its place.
        /// </summary>
        private IAnalogChanel _phaseA = null;
        private IAnalogChanel _phaseB = null;
        private IAnalogChanel _phaseC = null;
        private IAnalogChanel _phaseN = null;
        private IAnalogChanel _phaseDC = null;

        /// <summary>
        /// _virtualType picks which channels feed the item and how their values combine.
        /// _short_circuit picks how an edit to the item is written back to the channels. Both are
        /// fixed at construction. _source_type starts from the constructor argument but can be
        /// replaced when a matching channel reports a new Type.
        /// </summary>
        private VirtualTypeEnum _virtualType = VirtualTypeEnum.None;
        private ShortCircuitEnum _short_circuit = ShortCircuitEnum.None;
        private SourceTypeEnum _source_type;
        private bool _isEnabled = true;

        /// <summary>
        /// Sibling sequence items. In Symmetrical mode ToComplex reads their current magnitude and
        /// phase to rebuild the phase vectors. A null sibling counts as a zero vector.
        /// </summary>
        private AnalogItem _summetrical1;
        private AnalogItem _summetrical2;
        private AnalogItem _summetrical0;

        /// <summary>
        /// Sibling line items. OnPhaseValueChanged writes the phase of _lineAB, _lineBC or _lineCA
        /// when a single-phase item is edited in the matching two-phase fault mode.
        /// </summary>
        private AnalogItem _lineAB;
        private AnalogItem _lineBC;
        private AnalogItem _lineCA;

        /// <summary>
        /// Set to true at the end of the public constructor, after the initial values have been
        /// pulled from the channels. Until then the item is still being filled.
        /// </summary>
        internal bool _loaded = false;

        /// <summary>
        /// Equals 100 / √3, about 57.735. It is the reset magnitude for voltage phases in
        /// ResetValue. Half of it, about 28.87, stands in for a missing third phase in the
        /// line-voltage formulas.
        /// </summary>
        internal double math_100_sqrt3 = 100 / Math.Sqrt(3);

        /// <summary>
        /// Shared by the public constructor. Every limit of the three values starts as NaN, meaning
        /// not yet set, and stays that way until SetPowerMinMax copies limits from a channel. An
        /// item whose virtual type has no matching channel keeps NaN limits.
        /// </summary>
        private AnalogItem()
            : base()
        {
            _magnitude = new AnalogData(this);
            _magnitude.HardMin = double.NaN;
            _magnitude.HardMax = double.NaN;
            _magnitude.Min = double.NaN;
            _magnitude.Max = double.NaN;
            _phase = new AnalogData(this);
            _phase.HardMin = double.NaN;
            _phase.HardMax = double.NaN;
            _phase.Min = double.NaN;
            _phase.Max = double.NaN;
            _freq = new AnalogData(this);
            _freq.HardMin = double.NaN;
            _freq.HardMax = double.NaN;
            _freq.Min = double.NaN;
            _freq.Max = double.NaN;
        }

        /// <summary>
        /// Элемент редактора для вида virtualType по фазам из chanels (Phase 0..3 - A, B, C, N;
        /// -1 - постоянный ток). Подписывается на значения и пределы фаз, берёт начальные
        /// значения из каналов. name - отображаемое имя; null - имя фазы или вида элемента.
        /// </summary>
        public AnalogItem(VirtualTypeEnum virtualType, SourceTypeEnum sourceType, ShortCircuitEnum shortCircuit, System.Collections.Generic.IEnumerable<IAnalogChanel> chanels, string name)
            : this()
        {
            // The short-circuit mode is stored before any handler runs, because the initial value
            // pulls below already reach code that branches on it.
            _virtualType = virtualType;
            _source_type = sourceType;
            _short_circuit = shortCircuit;

            // A null channel sequence is accepted. The item is then built with every phase slot
            // empty, and no subscription or initial value is made.
            if (chanels != null)
            {
                foreach (IAnalogChanel chanel in chanels)
                {
                    // Null entries in the sequence are skipped, so a list with gaps still fills
                    // the slots it can.
                    if (chanel == null)
                        continue;
                    // Duplicates keep the first match. With two channels of Phase 1, the second is
                    // ignored and gets no subscription. Phase values outside 0..3 and -1 fall
                    // through the switch and are dropped.
                    switch (chanel.Phase)
                    {
                        case 0: if (_phaseA == null) _phaseA = chanel; break;
                        case 1: if (_phaseB == null) _phaseB = chanel; break;
                        case 2: if (_phaseC == null) _phaseC = chanel; break;
                        case 3: if (_phaseN == null) _phaseN = chanel; break;
                        case -1: if (_phaseDC == null) _phaseDC = chanel; break;
                    }
                }
            }

            // Subscribing comes before the initial pulls, so a channel change raised while the
            // item is still loading is handled like any later change. Empty slots are skipped
            // inside Subscribe.
            Subscribe(_phaseA, AnalogItemPhaseA_PropertyChanged);
            Subscribe(_phaseB, AnalogItemPhaseB_PropertyChanged);
            Subscribe(_phaseC, AnalogItemPhaseC_PropertyChanged);
            Subscribe(_phaseN, AnalogItemPhaseN_PropertyChanged);
            Subscribe(_phaseDC, AnalogItemPhaseDC_PropertyChanged);

            // Имя одиночного элемента - имя его фазы, составного - вид элемента.
            foreach (IAnalogChanel chanel in new IAnalogChanel[] { _phaseA, _phaseB, _phaseC, _phaseN, _phaseDC })
                if (chanel != null)
                    PhasePropertyChanged(chanel, "Name");
            // Only null falls back to the channel name or the type name. An empty string passed as
            // name is kept as the display name.
            if (name != null)
                _name = name;
            else if (String.IsNullOrEmpty(_name))
                _name = _virtualType.ToString();

            // Limits are copied before the initial values are pulled. The values then land in an
            // item that already carries the channel ranges, and line items already see the third
            // phase's amplitude in their limit formula.
            SetPowerMinMax();
            // SetFixedPonts is given the original sequence, including any nulls and duplicates the
            // phase slots skipped.
            SetFixedPonts(chanels);

            // Начальные значения - как при изменении фаз.
            if (_phaseA != null)
                foreach (string property in new[] { "Amp", "Angle", "Freq" })
                    AnalogItemPhaseA_PropertyChanged(_phaseA, new PropertyChangedEventArgs(property));
            if (_phaseB != null)
                foreach (string property in new[] { "Amp", "Angle", "Freq" })
                    AnalogItemPhaseB_PropertyChanged(_phaseB, new PropertyChangedEventArgs(property));
            if (_phaseC != null)
                foreach (string property in new[] { "Amp", "Angle", "Freq" })
                    AnalogItemPhaseC_PropertyChanged(_phaseC, new PropertyChangedEventArgs(property));
            if (_phaseN != null)
                foreach (string property in new[] { "Amp", "Angle", "Freq" })
                    AnalogItemPhaseN_PropertyChanged(_phaseN, new PropertyChangedEventArgs(property));
            if (_phaseDC != null)
                foreach (string property in new[] { "Amp", "Angle", "Freq" })
                    AnalogItemPhaseDC_PropertyChanged(_phaseDC, new PropertyChangedEventArgs(property));
            // The initial pulls above queue UserTasks in turn for Amp, Angle and Freq of each
            // present phase, so the handlers' checks also apply to the first values.
            _loaded = true;
        }

        /// <summary>
        /// Подписка на имя, значения и состояние канала и на пределы его AnalogInfo.
        /// </summary>
        private void Subscribe(IAnalogChanel chanel, PropertyChangedEventHandler handler)
        {
            // A missing phase gets no handlers at all, so nothing listens for it. The handlers
            // test their own slot for null anyway.
            if (chanel == null)
                return;
            // Three handlers go onto the same event, in this order: name tracking, the
            // phase-specific value handler, then the Type and IsEnabled mirror. A channel that
            // does not implement INotifyPropertyChanged is still read at construction but never
            // updates the item afterwards.
            if (chanel is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)chanel).PropertyChanged += (s, e) => { PhasePropertyChanged(s, e.PropertyName); };
                ((INotifyPropertyChanged)chanel).PropertyChanged += handler;
                ((INotifyPropertyChanged)chanel).PropertyChanged += AnalogItem_PropertyChanged;
            }
            // Limits live in a separate AnalogInfo object, found by property name through
            // GetPropValue and cast to IAnalogInfo. Its Min, Max, HardMin and HardMax events lead
            // to SetPowerMinMax. This subscription is made even when the channel itself raises no
            // events.
            IAnalogInfo info = (IAnalogInfo)GetPropValue(chanel, "AnalogInfo");
            if (info != null && info is INotifyPropertyChanged)
                ((INotifyPropertyChanged)info).PropertyChanged += PhaseItemMinMax_PropertyChanged;
        }

        /// <summary>
        /// Forwards an EventArgs-style event to ResetValue. It has no effect beyond the reset.
        /// </summary>
        private void AnalogItem_ResetValueEvent(object sender, EventArgs e)
        {
            ResetValue();
        }

        /// <summary>
        /// Read-only. It changes when the constructor sets it and when PhasePropertyChanged copies
        /// a renamed channel's name, and both paths raise "Name".
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Exposes the nested AnalogData. A caller setting Magnitude.Value goes through
        /// AnalogData.OnValueChanging and OnValueChanged, and from there back into this item's
        /// magnitude handlers and out to the channels.
        /// </summary>
        public IAnalogData Magnitude
        {
            get { return _magnitude; }
        }
        public IAnalogData Phase
        {
            get { return _phase; }
        }
        public IAnalogData Freq
        {
            get { return _freq; }
        }
        /// <summary>
        /// Chooses between the current and voltage formulas in the line views and in ResetValue.
        /// For single-phase types, AnalogItem_PropertyChanged replaces it when the matching
        /// channel's Type changes.
        /// </summary>
        public SourceTypeEnum SourceType
        {
            get { return _source_type; }
        }
        public VirtualTypeEnum VirtualType
        {
            get { return _virtualType; }
        }
        /// <summary>
        /// The short-circuit mode fixed at construction. It chooses how edits are written back to
        /// the channels.
        /// </summary>
        public ShortCircuitEnum SH
        {
            get { return _short_circuit; }
        }
        /// <summary>
        /// Reference comparison. Setting the same sibling again raises nothing, and null is
        /// allowed. ToComplex reads whatever item is set at the moment a Symmetrical update runs.
        /// </summary>
        public AnalogItem Summetrical1 { get { return _summetrical1; } set { if (_summetrical1 != value) { _summetrical1 = value; RaisePropertyChanged("Summetrical1"); } } }
        public AnalogItem Summetrical2 { get { return _summetrical2; } set { if (_summetrical2 != value) { _summetrical2 = value; RaisePropertyChanged("Summetrical2"); } } }
        public AnalogItem Summetrical0 { get { return _summetrical0; } set { if (_summetrical0 != value) { _summetrical0 = value; RaisePropertyChanged("Summetrical0"); } } }

        /// <summary>
        /// The line siblings take part only when a single-phase item is edited in AB, BC or CA
        /// mode. A null value turns that step off.
        /// </summary>
        public AnalogItem LineAB { get { return _lineAB; } set { if (_lineAB != value) { _lineAB = value; RaisePropertyChanged("LineAB"); } } }
        public AnalogItem LineBC { get { return _lineBC; } set { if (_lineBC != value) { _lineBC = value; RaisePropertyChanged("LineBC"); } } }
        public AnalogItem LineCA { get { return _lineCA; } set { if (_lineCA != value) { _lineCA = value; RaisePropertyChanged("LineCA"); } } }

        /// <summary>
        /// The attribute matches the field's initial value of true. AnalogItem_PropertyChanged also
        /// writes this property when a related channel's IsEnabled changes, and the event is raised
        /// only when the value actually changes.
        /// </summary>
        [DefaultValue(true)]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Plain storage with change notification. Nothing else in this class reads the selected
        /// range.
        /// </summary>
        private AnalogRange _selectedRange;
        public AnalogRange SelectedRange
        {
            get { return _selectedRange; }
            set
            {
                if (_selectedRange != value)
                {
                    _selectedRange = value;
                    RaisePropertyChanged("SelectedRange");
                }
            }
        }

        /// <summary>
        /// Reacts only to "Name", and only for single-phase types. The sender must be the very
        /// channel in the matching slot. Composite items (lines, sequences, ABC) ignore channel
        /// renames and keep the name they got at construction. The constructor also calls this for
        /// each present channel to set the first name.
        /// </summary>
        private void PhasePropertyChanged(object sender, string PropertyName)
        {
            if (PropertyName.Equals("Name"))
            {
                switch (_virtualType)
                {
                    case VirtualTypeEnum.PahseA:
                        if (_phaseA != null && sender == _phaseA)
                        {
                            _name = _phaseA.Name;
                            RaisePropertyChanged("Name");
                        }
                        break;
                    case VirtualTypeEnum.PahseB:
                        if (_phaseB != null && sender == _phaseB)
                        {
                            _name = _phaseB.Name;
                            RaisePropertyChanged("Name");
                        }
                        break;
                    case VirtualTypeEnum.PahseC:
                        if (_phaseC != null && sender == _phaseC)
                        {
                            _name = _phaseC.Name;
                            RaisePropertyChanged("Name");
                        }
                        break;
                    case VirtualTypeEnum.Pahse0:
                        if (_phaseN != null && sender == _phaseN)
                        {
                            _name = _phaseN.Name;
                            RaisePropertyChanged("Name");
                        }
                        break;
                    case VirtualTypeEnum.PhaseDC:
                        if (_phaseDC != null && sender == _phaseDC)
                        {
                            _name = _phaseDC.Name;
                            RaisePropertyChanged("Name");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles two channel properties, Type and IsEnabled. A sender that is not an
        /// IAnalogChanel is ignored.
        /// </summary>
        private void AnalogItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IAnalogChanel chanel = sender as IAnalogChanel;
            if (e.PropertyName.Equals("Type") && chanel != null)
            {
                // Only the channel whose phase index (0=A, 1=B, 2=C, 3=N) matches the single-phase
                // virtual type decides SourceType. A channel Type of 0 (current) is line-referenced; any
                // other value (voltage) is phase-referenced.
                if ((chanel.Phase == 0 && _virtualType == VirtualTypeEnum.PahseA) ||
                    (chanel.Phase == 1 && _virtualType == VirtualTypeEnum.PahseB) ||
                    (chanel.Phase == 2 && _virtualType == VirtualTypeEnum.PahseC) ||
                    (chanel.Phase == 3 && _virtualType == VirtualTypeEnum.Pahse0))
                {
                    _source_type = ((IAnalogChanel)sender).Type == 0 ? SourceTypeEnum.Current : SourceTypeEnum.Voltage;
                    RaisePropertyChanged("SourceType");
                }
            }

            // The item copies the IsEnabled of whichever related channel changed last. It does not
            // combine them: for a LineAB item, disabling A and then enabling B leaves the item
            // enabled.
            if (e.PropertyName.Equals("IsEnabled") && chanel != null)
            {
                // Each case lists the virtual types that depend on that phase. A channel of any
                // other phase, such as the DC channel with Phase -1, does not affect IsEnabled.
                switch (chanel.Phase)
                {
                    // A
                    case 0:
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseA:
                            case VirtualTypeEnum.LineAB:
                            case VirtualTypeEnum.LineCA:
                            case VirtualTypeEnum.Symmetrical1:
                            case VirtualTypeEnum.Symmetrical2:
                            case VirtualTypeEnum.Symmetrical0:
                            case VirtualTypeEnum.ABC:
                                IsEnabled = chanel.IsEnabled;
                                break;
                        }
                        break;
                    // B
                    case 1:
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseB:
                            case VirtualTypeEnum.LineAB:
                            case VirtualTypeEnum.LineBC:
                            case VirtualTypeEnum.Symmetrical1:
                            case VirtualTypeEnum.Symmetrical2:
                            case VirtualTypeEnum.Symmetrical0:
                            case VirtualTypeEnum.ABC:
                                IsEnabled = chanel.IsEnabled;
                                break;
                        }
                        break;
                    // C
                    case 2:
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseC:
                            case VirtualTypeEnum.LineBC:
                            case VirtualTypeEnum.LineCA:
                            case VirtualTypeEnum.Symmetrical1:
                            case VirtualTypeEnum.Symmetrical2:
                            case VirtualTypeEnum.Symmetrical0:
                            case VirtualTypeEnum.ABC:
                                IsEnabled = chanel.IsEnabled;
                                break;
                        }
                        break;
                    // N
                    case 3:
                        // The N channel reaches only the Pahse0, sequence and ABC items. Line
                        // items do not follow N's enabled state.
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.Pahse0:
                            case VirtualTypeEnum.Symmetrical1:
                            case VirtualTypeEnum.Symmetrical2:
                            case VirtualTypeEnum.Symmetrical0:
                            case VirtualTypeEnum.ABC:
                                IsEnabled = chanel.IsEnabled;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Any of the four limit names on a channel's AnalogInfo recomputes this item's limits.
        /// Other AnalogInfo properties are ignored.
        /// </summary>
        private void PhaseItemMinMax_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Max") || e.PropertyName.Equals("Min") || e.PropertyName.Equals("HardMax") || e.PropertyName.Equals("HardMin"))
            {
                SetPowerMinMax();
            }
        }

        /// <summary>
        /// Copies or derives the limits of _magnitude, _phase and _freq from the AnalogInfo of the
        /// channels the virtual type depends on. It runs at construction, when a channel's limits
        /// change, and when the third phase's amplitude changes for a line item, because that
        /// amplitude is part of the line formula.
        /// </summary>
        private void SetPowerMinMax()
        {
            switch (_virtualType)
            {
                // Single-phase types copy the channel's soft limits one to one. Hard limits are
                // copied only when that AnalogInfo value is a VirtualAnalogData. Otherwise the
                // item's hard limits keep whatever they held before, which is NaN until set.
                case VirtualTypeEnum.PahseA:
                    if (_phaseA != null)
                    {
                        IAnalogInfo info = (IAnalogInfo)GetPropValue(_phaseA, "AnalogInfo");
                        // A channel without an AnalogInfo leaves the item's limits as they were.
                        if (info != null)
                        {
                            _magnitude.Min = info.Magnitude.Min;
                            _magnitude.Max = info.Magnitude.Max;
                            if (info.Magnitude is VirtualAnalogData)
                            {
                                _magnitude.HardMin = ((VirtualAnalogData)info.Magnitude).HardMin;
                                _magnitude.HardMax = ((VirtualAnalogData)info.Magnitude).HardMax;
                            }
                            _phase.Min = info.Phase.Min;
                            _phase.Max = info.Phase.Max;
                            if (info.Phase is VirtualAnalogData)
                            {
                                _phase.HardMin = ((VirtualAnalogData)info.Phase).HardMin;
                                _phase.HardMax = ((VirtualAnalogData)info.Phase).HardMax;
                            }
                            _freq.Min = info.Freq.Min;
                            _freq.Max = info.Freq.Max;
                            if (info.Freq is VirtualAnalogData)
                            {
                                _freq.HardMin = ((VirtualAnalogData)info.Freq).HardMin;
                                _freq.HardMax = ((VirtualAnalogData)info.Freq).HardMax;
                            }
                        }
                    }
                    break;
                case VirtualTypeEnum.PahseB:
                    if (_phaseB != null)
                    {
                        IAnalogInfo info = (IAnalogInfo)GetPropValue(_phaseB, "AnalogInfo");
                        if (info != null)
                        {
                            _magnitude.Min = info.Magnitude.Min;
                            _magnitude.Max = info.Magnitude.Max;
                            if (info.Magnitude is VirtualAnalogData)
                            {
                                _magnitude.HardMin = ((VirtualAnalogData)info.Magnitude).HardMin;
                                _magnitude.HardMax = ((VirtualAnalogData)info.Magnitude).HardMax;
                            }
                            _phase.Min = info.Phase.Min;
                            _phase.Max = info.Phase.Max;
                            if (info.Phase is VirtualAnalogData)
                            {
                                _phase.HardMin = ((VirtualAnalogData)info.Phase).HardMin;
                                _phase.HardMax = ((VirtualAnalogData)info.Phase).HardMax;
                            }
                            _freq.Min = info.Freq.Min;
                            _freq.Max = info.Freq.Max;
                            if (info.Freq is VirtualAnalogData)
                            {
                                _freq.HardMin = ((VirtualAnalogData)info.Freq).HardMin;
                                _freq.HardMax = ((VirtualAnalogData)info.Freq).HardMax;
                            }
                        }
                    }
                    break;
                case VirtualTypeEnum.PahseC:
                    if (_phaseC != null)
                    {
                        IAnalogInfo info = (IAnalogInfo)GetPropValue(_phaseC, "AnalogInfo");
                        if (info != null)
                        {
                            _magnitude.Min = info.Magnitude.Min;
                            _magnitude.Max = info.Magnitude.Max;
                            if (info.Magnitude is VirtualAnalogData)
                            {
                                _magnitude.HardMin = ((VirtualAnalogData)info.Magnitude).HardMin;
                                _magnitude.HardMax = ((VirtualAnalogData)info.Magnitude).HardMax;
                            }
                            _phase.Min = info.Phase.Min;
                            _phase.Max = info.Phase.Max;
                            if (info.Phase is VirtualAnalogData)
                            {
                                _phase.HardMin = ((VirtualAnalogData)info.Phase).HardMin;
                                _phase.HardMax = ((VirtualAnalogData)info.Phase).HardMax;
                            }
                            _freq.Min = info.Freq.Min;
                            _freq.Max = info.Freq.Max;
                            if (info.Freq is VirtualAnalogData)
                            {
                                _freq.HardMin = ((VirtualAnalogData)info.Freq).HardMin;
                                _freq.HardMax = ((VirtualAnalogData)info.Freq).HardMax;
                            }
                        }
                    }
                    break;
                // Pahse0 reads its limits from the N channel (_phaseN), the channel with Phase 3.
                case VirtualTypeEnum.Pahse0:
                    if (_phaseN != null)
                    {
                        IAnalogInfo info = (IAnalogInfo)GetPropValue(_phaseN, "AnalogInfo");
                        if (info != null)
                        {
                            _magnitude.Min = info.Magnitude.Min;
                            _magnitude.Max = info.Magnitude.Max;
                            if (info.Magnitude is VirtualAnalogData)
                            {
                                _magnitude.HardMin = ((VirtualAnalogData)info.Magnitude).HardMin;
                                _magnitude.HardMax = ((VirtualAnalogData)info.Magnitude).HardMax;
                            }
                            _phase.Min = info.Phase.Min;
                            _phase.Max = info.Phase.Max;
                            if (info.Phase is VirtualAnalogData)
                            {
                                _phase.HardMin = ((VirtualAnalogData)info.Phase).HardMin;
                                _phase.HardMax = ((VirtualAnalogData)info.Phase).HardMax;
                            }
                            _freq.Min = info.Freq.Min;
                            _freq.Max = info.Freq.Max;
                            if (info.Freq is VirtualAnalogData)
                            {
                                _freq.HardMin = ((VirtualAnalogData)info.Freq).HardMin;
                                _freq.HardMax = ((VirtualAnalogData)info.Freq).HardMax;
                            }
                        }
                    }
                    break;
                // The same copy as the other single phases, plus null checks on the three values.
                // This keeps the DC path working when limits change after Dispose has set them to
                // null.
                case VirtualTypeEnum.PhaseDC:
                    if (_phaseDC != null)
                    {
                        IAnalogInfo info = (IAnalogInfo)GetPropValue(_phaseDC, "AnalogInfo");
                        if (info != null)
                        {
                            if (_magnitude != null)
                            {
                                _magnitude.Min = info.Magnitude.Min;
                                _magnitude.Max = info.Magnitude.Max;
                                if (info.Magnitude is VirtualAnalogData)
                                {
                                    _magnitude.HardMin = ((VirtualAnalogData)info.Magnitude).HardMin;
                                    _magnitude.HardMax = ((VirtualAnalogData)info.Magnitude).HardMax;
                                }
                            }
                            if (_phase != null)
                            {
                                _phase.Min = info.Phase.Min;
                                _phase.Max = info.Phase.Max;
                                if (info.Phase is VirtualAnalogData)
                                {
                                    _phase.HardMin = ((VirtualAnalogData)info.Phase).HardMin;
                                    _phase.HardMax = ((VirtualAnalogData)info.Phase).HardMax;
                                }
                            }
                            if (_freq != null)
                            {
                                _freq.Min = info.Freq.Min;
                                _freq.Max = info.Freq.Max;
                                if (info.Freq is VirtualAnalogData)
                                {
                                    _freq.HardMin = ((VirtualAnalogData)info.Freq).HardMin;
                                    _freq.HardMax = ((VirtualAnalogData)info.Freq).HardMax;
                                }
                            }
                        }
                    }
                    break;
                // For a line item, infoA is the limit source of the start phase and infoB of the
                // end phase. ampC is the present amplitude of the phase the line does not touch: C
                // for AB, A for BC, B for CA.
                case VirtualTypeEnum.LineAB:
                case VirtualTypeEnum.LineBC:
                case VirtualTypeEnum.LineCA:
                    {
                        IAnalogInfo infoA = null;
                        IAnalogInfo infoB = null;
                        // With the third phase missing, ampC stays 0 and the voltage limit becomes
                        // 2·√(Max²) = 2·Max. With Max 100 that gives 200.
                        double ampC = 0;
                        if (_virtualType == VirtualTypeEnum.LineAB && _phaseA != null)
                            infoA = (IAnalogInfo)GetPropValue(_phaseA, "AnalogInfo");
                        if (_virtualType == VirtualTypeEnum.LineAB && _phaseB != null)
                            infoB = (IAnalogInfo)GetPropValue(_phaseB, "AnalogInfo");
                        if (_virtualType == VirtualTypeEnum.LineAB && _phaseC != null)
                            ampC = _phaseC.Amp;
                        if (_virtualType == VirtualTypeEnum.LineBC && _phaseB != null)
                            infoA = (IAnalogInfo)GetPropValue(_phaseB, "AnalogInfo");
                        if (_virtualType == VirtualTypeEnum.LineBC && _phaseC != null)
                            infoB = (IAnalogInfo)GetPropValue(_phaseC, "AnalogInfo");
                        if (_virtualType == VirtualTypeEnum.LineBC && _phaseA != null)
                            ampC = _phaseA.Amp;
                        if (_virtualType == VirtualTypeEnum.LineCA && _phaseC != null)
                            infoA = (IAnalogInfo)GetPropValue(_phaseC, "AnalogInfo");
                        if (_virtualType == VirtualTypeEnum.LineCA && _phaseA != null)
                            infoB = (IAnalogInfo)GetPropValue(_phaseA, "AnalogInfo");
                        if (_virtualType == VirtualTypeEnum.LineCA && _phaseB != null)
                            ampC = _phaseB.Amp;
                        // The start phase sets the first limits. The minimum is 0, and a voltage
                        // maximum is 2·√(Max² − (ampC/2)²). Example: Max 100 and ampC 57.735 give
                        // 2·√(10000 − 833.3) ≈ 191.5. A current line keeps Max unchanged.
                        if (infoA != null)
                        {
                            _magnitude.Min = 0;
                            // If ampC/2 is larger than Max, the square root gets a negative
                            // argument and Math.Sqrt returns NaN. The maximum then becomes NaN.
                            _magnitude.Max = _source_type != SourceTypeEnum.Current ? 2 * Math.Sqrt(Math.Pow(infoA.Magnitude.Max, 2) - Math.Pow(ampC / 2, 2)) : infoA.Magnitude.Max;
                            if (infoA.Magnitude is VirtualAnalogData)
                            {
                                _magnitude.HardMin = 0;
                                _magnitude.HardMax = _source_type != SourceTypeEnum.Current ? 2 * Math.Sqrt(Math.Pow(((VirtualAnalogData)infoA.Magnitude).HardMax, 2) - Math.Pow(ampC / 2, 2)) : ((VirtualAnalogData)infoA.Magnitude).HardMax;
                            }
                            _phase.Min = infoA.Phase.Min;
                            _phase.Max = infoA.Phase.Max;
                            if (infoA.Magnitude is VirtualAnalogData)
                            {
                                _phase.HardMin = ((VirtualAnalogData)infoA.Phase).HardMin;
                                _phase.HardMax = ((VirtualAnalogData)infoA.Phase).HardMax;
                            }
                            _freq.Min = infoA.Freq.Min;
                            _freq.Max = infoA.Freq.Max;
                            if (infoA.Magnitude is VirtualAnalogData)
                            {
                                _freq.HardMin = ((VirtualAnalogData)infoA.Freq).HardMin;
                                _freq.HardMax = ((VirtualAnalogData)infoA.Freq).HardMax;
                            }
                        }
                        // The end phase can only narrow what the start phase set: the lower
                        // maximum and the intersection of the phase and frequency windows.
                        // Example: start Max 100, end Max 80, ampC 57.735 give 191.5 and 2·√(6400
                        // − 833.3) ≈ 149.2, so the line's maximum is 149.2.
                        if (infoB != null)
                        {
                            _magnitude.Min = 0;
                            // For a current line both maxima are used directly. Start 10 and end 8
                            // give 8.
                            _magnitude.Max = Math.Min(_source_type != SourceTypeEnum.Current ? 2 * Math.Sqrt(Math.Pow(infoB.Magnitude.Max, 2) - Math.Pow(ampC / 2, 2)) : infoB.Magnitude.Max, _magnitude.Max);
                            if (infoB.Magnitude is VirtualAnalogData)
                            {
                                _magnitude.HardMin = 0;
                                _magnitude.HardMax = Math.Min(_source_type != SourceTypeEnum.Current ? 2 * Math.Sqrt(Math.Pow(((VirtualAnalogData)infoB.Magnitude).HardMax, 2) - Math.Pow(ampC / 2, 2)) : ((VirtualAnalogData)infoB.Magnitude).HardMax, _magnitude.HardMax);
                            }
                            // Math.Max of the two minimum angles and Math.Min of the two maximum
                            // angles keep only the angle range both channels allow.
                            _phase.Min = Math.Max(infoB.Phase.Min, _phase.Min);
                            _phase.Max = Math.Min(infoB.Phase.Max, _phase.Max);
                            if (infoB.Phase is VirtualAnalogData)
                            {
                                _phase.HardMin = Math.Max(((VirtualAnalogData)infoB.Phase).HardMin, _phase.HardMin);
                                _phase.HardMax = Math.Min(((VirtualAnalogData)infoB.Phase).HardMax, _phase.HardMax);
                            }
                            _freq.Min = Math.Max(infoB.Freq.Min, _freq.Min);
                            _freq.Max = Math.Min(infoB.Freq.Max, _freq.Max);
                            if (infoB.Freq is VirtualAnalogData)
                            {
                                _freq.HardMin = Math.Max(((VirtualAnalogData)infoB.Freq).HardMin, _freq.HardMin);
                                _freq.HardMax = Math.Min(((VirtualAnalogData)infoB.Freq).HardMax, _freq.HardMax);
                            }
                        }
                    }
                    break;
                // The sequence and ABC views take the intersection of the limits of phases A, B
                // and C. N is not included, although the sequence formulas use its vector.
                case VirtualTypeEnum.Symmetrical1:
                case VirtualTypeEnum.Symmetrical2:
                case VirtualTypeEnum.Symmetrical0:
                case VirtualTypeEnum.ABC:
                    {
                        IAnalogChanel[] chanels = new IAnalogChanel[] { _phaseA, _phaseB, _phaseC };
                        // Every recalculation starts from unset limits, so a channel limit that
                        // was widened widens the item again.
                        _magnitude.Min = _magnitude.Max = _magnitude.HardMin = _magnitude.HardMax = double.NaN;
                        _phase.Min = _phase.Max = _phase.HardMin = _phase.HardMax = double.NaN;
                        _freq.Min = _freq.Max = _freq.HardMin = _freq.HardMax = double.NaN;
                        // A NaN field means no channel has been merged yet, so the first present
                        // channel is copied and each later one narrows the result. Example: maxima
                        // 100, 80 and 120 give 80, and minima 0, 5 and 2 give 5.
                        foreach (var item in chanels)
                        {
                            if (item != null)
                            {
                                IAnalogInfo info = (IAnalogInfo)GetPropValue(item, "AnalogInfo");
                                if (!double.IsNaN(_magnitude.Min))
                                {
                                    _magnitude.Min = Math.Max(info.Magnitude.Min, _magnitude.Min);
                                }
                                else
                                {
                                    _magnitude.Min = info.Magnitude.Min;
                                }
                                if (!double.IsNaN(_magnitude.Max))
                                {
                                    _magnitude.Max = Math.Min(info.Magnitude.Max, _magnitude.Max);
                                }
                                else
                                {
                                    _magnitude.Max = info.Magnitude.Max;
                                }
                                // Hard limits are merged only from channels whose data is
                                // VirtualAnalogData. The others add nothing, so a NaN hard limit
                                // can survive when none of the channels supplies one.
                                if (info.Magnitude is VirtualAnalogData)
                                {
                                    if (!double.IsNaN(_magnitude.HardMin))
                                    {
                                        _magnitude.HardMin = Math.Max(((VirtualAnalogData)info.Magnitude).HardMin, _magnitude.HardMin);
                                    }
                                    else
                                    {
                                        _magnitude.HardMin = ((VirtualAnalogData)info.Magnitude).HardMin;
                                    }
                                    if (!double.IsNaN(_magnitude.HardMax))
                                    {
                                        _magnitude.HardMax = Math.Min(((VirtualAnalogData)info.Magnitude).HardMax, _magnitude.HardMax);
                                    }
                                    else
                                    {
                                        _magnitude.HardMax = ((VirtualAnalogData)info.Magnitude).HardMax;
                                    }
                                }
                                if (!double.IsNaN(_phase.Min))
                                {
                                    _phase.Min = Math.Max(info.Phase.Min, _phase.Min);
                                }
                                else
                                {
                                    _phase.Min = info.Phase.Min;
                                }
                                if (!double.IsNaN(_phase.Max))
                                {
                                    _phase.Max = Math.Min(info.Phase.Max, _phase.Max);
                                }
                                else
                                {
                                    _phase.Max = info.Phase.Max;
                                }
                                if (info.Phase is VirtualAnalogData)
                                {
                                    if (!double.IsNaN(_phase.HardMin))
                                    {
                                        _phase.HardMin = Math.Max(((VirtualAnalogData)info.Phase).HardMin, _phase.HardMin);
                                    }
                                    else
                                    {
                                        _phase.HardMin = ((VirtualAnalogData)info.Phase).HardMin;
                                    }
                                    if (!double.IsNaN(_phase.HardMax))
                                    {
                                        _phase.HardMax = Math.Min(((VirtualAnalogData)info.Phase).HardMax, _phase.HardMax);
                                    }
                                    else
                                    {
                                        _phase.HardMax = ((VirtualAnalogData)info.Phase).HardMax;
                                    }
                                }

                                if (!double.IsNaN(_freq.Min))
                                {
                                    _freq.Min = Math.Max(info.Freq.Min, _freq.Min);
                                }
                                else
                                {
                                    _freq.Min = info.Freq.Min;
                                }
                                if (!double.IsNaN(_freq.Max))
                                {
                                    _freq.Max = Math.Min(info.Freq.Max, _freq.Max);
                                }
                                else
                                {
                                    _freq.Max = info.Freq.Max;
                                }
                                if (info.Freq is VirtualAnalogData)
                                {
                                    if (!double.IsNaN(_freq.HardMin))
                                    {
                                        _freq.HardMin = Math.Max(((VirtualAnalogData)info.Freq).HardMin, _freq.HardMin);
                                    }
                                    else
                                    {
                                        _freq.HardMin = ((VirtualAnalogData)info.Freq).HardMin;
                                    }
                                    if (!double.IsNaN(_freq.HardMax))
                                    {
                                        _freq.HardMax = Math.Min(((VirtualAnalogData)info.Freq).HardMax, _freq.HardMax);
                                    }
                                    else
                                    {
                                        _freq.HardMax = ((VirtualAnalogData)info.Freq).HardMax;
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reacts to Amp, Angle and Freq of the A channel and ignores other names. Each branch
        /// checks for an echo under lock(this) and then passes a UserTask to WaitQueueUserTask. The
        /// task reads the channel again when it runs, so it uses the value current at that time,
        /// not the one current when the event was raised.
        /// </summary>
        private void AnalogItemPhaseA_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Amp"))
            {
                UserTask updateAmp = null;
                // Only the check is locked, not the update. For a PahseA item whose magnitude
                // already equals the channel within epsilon, the event is an echo of the item's
                // own write (for example from OnMagnitudeValueChanged) and nothing is queued,
                // which ends the loop.
                lock (this)
                {
                    if (_phaseA == null || (_virtualType == VirtualTypeEnum.PahseA && Math.Abs(_magnitude.Value - _phaseA.Amp) < GlobalConstants.epsilon))
                        return;
                }
                // For LineBC, the A amplitude is ampC in the limit formula, so the limits are
                // recomputed at once, outside the task, before the new magnitude is queued.
                if (_virtualType == VirtualTypeEnum.LineBC)
                    SetPowerMinMax();
                if (updateAmp == null)
                {
                    // The switch is evaluated when the task runs. Each virtual type has its own
                    // way of turning the A amplitude into this item's magnitude.
                    updateAmp = new UserTask(() =>
                        {
                            switch (_virtualType)
                            {
                                // Written through LocalValue, so within-epsilon and NaN values are
                                // ignored and the change reaches OnValueChanged with IsLocal set.
                                case VirtualTypeEnum.PahseA:
                                    if (_phaseA != null)
                                        _magnitude.LocalValue = _phaseA.Amp;
                                    break;
                                // A current line copies the amplitude of A. A voltage line
                                // computes its magnitude from A and the third phase C, with 28.87
                                // (math_100_sqrt3/2) standing in for a missing C.
                                case VirtualTypeEnum.LineAB:
                                    if (_source_type == SourceTypeEnum.Current)
                                        _magnitude.Value = _phaseA.Amp;
                                    else if (_source_type == SourceTypeEnum.Voltage)
                                    {
                                        // Example: A = 57.735 and C = 57.735 give 2·√(3333.3 −
                                        // 833.3) = 2·50 = 100.
                                        double value = 2 * Math.Sqrt(Math.Pow(_phaseA.Amp, 2) - Math.Pow(_phaseC != null ? _phaseC.Amp / 2 : math_100_sqrt3 / 2, 2));
                                        // NaN means A is shorter than half of C, so no line of
                                        // that size exists. Example: A = 20 and C = 57.735 give
                                        // √(400 − 833.3). The magnitude is set to 0 and A is
                                        // raised to C/2 ≈ 28.87, which raises a new Amp event and
                                        // runs this path again.
                                        if (double.IsNaN(value))
                                        {
                                            value = 0;
                                            _phaseA.Amp = _phaseC != null ? _phaseC.Amp / 2 : math_100_sqrt3 / 2;
                                        }
                                        _magnitude.Value = value;
                                        // After the line magnitude changes, A and B are rewritten
                                        // from the line vector so the phase pair stays consistent
                                        // with it.
                                        Calculate_LineAB_Vectors();
                                    }
                                    break;
                                // LineCA uses A with B as the third phase. It writes the magnitude
                                // only when the value differs by more than epsilon, and it does
                                // not redraw the phase vectors from this handler.
                                case VirtualTypeEnum.LineCA:
                                    if (_source_type == SourceTypeEnum.Current)
                                        _magnitude.Value = _phaseA.Amp;
                                    else if (_source_type == SourceTypeEnum.Voltage)
                                    {
                                        double value = 2 * Math.Sqrt(Math.Pow(_phaseA.Amp, 2) - Math.Pow(_phaseB != null ? _phaseB.Amp / 2 : math_100_sqrt3 / 2, 2));
                                        if (double.IsNaN(value))
                                        {
                                            value = 0;
                                            _phaseA.Amp = _phaseB != null ? _phaseB.Amp / 2 : math_100_sqrt3 / 2;
                                        }
                                        if (Math.Abs(_magnitude.Value - value) > GlobalConstants.epsilon)
                                            _magnitude.Value = value;
                                    }
                                    break;
                                // Missing phases count as Complex.Zero. The result goes through
                                // SetComplex, which writes both values locally and turns a result
                                // below epsilon into magnitude 0 and phase 0.
                                case VirtualTypeEnum.Symmetrical1:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical2:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical0:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                // In the ABC view the magnitude follows whichever of A, B or C
                                // changed last, because the B and C handlers copy their own
                                // amplitudes here too.
                                case VirtualTypeEnum.ABC:
                                    _magnitude.Value = _phaseA.Amp;
                                    break;
                            }
                        });
                }
                WaitQueueUserTask(updateAmp);
            }
            else if (e.PropertyName.Equals("Angle"))
            {
                UserTask updateAngle = null;
                lock (this)
                {
                    // Same echo test as for Amp, comparing the item's phase with the A angle.
                    if (_phaseA == null || (_virtualType == VirtualTypeEnum.PahseA && Math.Abs(_phase.Value - _phaseA.Angle) < GlobalConstants.epsilon))
                        return;
                }
                if (updateAngle == null)
                {
                    updateAngle = new UserTask(() =>
                        {
                            switch (_virtualType)
                            {
                                case VirtualTypeEnum.PahseA:
                                    if (_phaseA != null)
                                        _phase.LocalValue = _phaseA.Angle;
                                    break;
                                // For a current LineAB, both angles are first turned into unit
                                // vectors, so a difference of a whole turn is not counted.
                                // Example: a phase of 3.2 and an A angle of −3.083 give the same
                                // vector, so nothing is written. The update is skipped while the
                                // magnitude is within epsilon of zero.
                                case VirtualTypeEnum.LineAB:
                                    if (_source_type == SourceTypeEnum.Current)
                                    {
                                        if (Math.Abs(_magnitude.Value) > GlobalConstants.epsilon)
                                        {
                                            System.Numerics.Complex v = System.Numerics.Complex.FromPolarCoordinates(1, _phase.Value);
                                            if (Math.Abs(v.Phase - System.Numerics.Complex.FromPolarCoordinates(1, _phaseA.Angle).Phase) > GlobalConstants.epsilon)
                                                _phase.Value = _phaseA.Angle;
                                        }
                                    }
                                    else if (_source_type == SourceTypeEnum.Voltage)
                                    {
                                        // A zero line voltage has no direction of its own. The
                                        // line is placed 90° from A, C is turned opposite A, and B
                                        // is lined up with A, so both ends coincide.
                                        if (Math.Abs(_magnitude.Value) < GlobalConstants.epsilon)
                                        {
                                            _phase.Value = Complex.FromPolarCoordinates(1, _phaseA.Angle + math_90dg).Phase;
                                            if (_phaseC != null)
                                                _phaseC.Angle = Complex.FromPolarCoordinates(1, _phaseA.Angle + Math.PI).Phase;
                                            if (_phaseB != null)
                                                _phaseB.Angle = _phaseA.Angle;
                                        }
                                        else
                                        {
                                            if (Math.Abs(_phaseA.Amp) > GlobalConstants.epsilon)
                                            {
                                                // The line angle comes from the triangle of the two
                                                // phase vectors. Example: magnitude 100 and A amp
                                                // 57.735 give acos(100/115.47) = acos(0.866) ≈
                                                // 0.5236 (30°). With A at 0, the line phase becomes
                                                // 0.5236 and C goes to 0.5236 + 1.5708 ≈ 2.0944.
                                                double ang = Math.Acos(_magnitude.Value / (2 * _phaseA.Amp));
                                                // Acos returns NaN when the magnitude is more than
                                                // twice A's amplitude. The angle is then left
                                                // unchanged.
                                                if (!double.IsNaN(ang))
                                                {
                                                    _phase.Value = Complex.FromPolarCoordinates(1, _phaseA.Angle + ang).Phase;
                                                    Calculate_LineAB_Vectors();
                                                    if (_phaseC != null)
                                                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case VirtualTypeEnum.LineCA:
                                    // A current LineCA points opposite A. Example: A at 0.5 gives
                                    // 0.5 + π ≈ 3.6416, normalized to about −2.6416.
                                    if (_source_type == SourceTypeEnum.Current)
                                    {
                                        if (Math.Abs(_magnitude.Value) > GlobalConstants.epsilon)
                                        {
                                            _phase.Value = Complex.FromPolarCoordinates(1, Math.PI + _phaseA.Angle).Phase;
                                        }
                                    }
                                    else if (_source_type == SourceTypeEnum.Voltage)
                                    {
                                        if (Math.Abs(_magnitude.Value) < GlobalConstants.epsilon)
                                        {
                                            _phase.Value = Complex.FromPolarCoordinates(1, _phaseA.Angle + math_90dg).Phase;
                                            if (_phaseB != null)
                                                _phaseB.Angle = Complex.FromPolarCoordinates(1, _phaseA.Angle + Math.PI).Phase;
                                            if (_phaseC != null)
                                                _phaseC.Angle = _phaseA.Angle;
                                        }
                                        else
                                        {
                                            if (Math.Abs(_phaseA.Amp) > GlobalConstants.epsilon)
                                            {
                                                double ang = Math.Acos(_magnitude.Value / (2 * _phaseA.Amp));
                                                if (!double.IsNaN(ang))
                                                {
                                                    // LineCA measures the triangle angle backwards from
                                                    // A and turns it half a turn, so its phase is A −
                                                    // ang + π, and B is placed a quarter turn past that.
                                                    _phase.Value = Complex.FromPolarCoordinates(1, _phaseA.Angle - ang + Math.PI).Phase;
                                                    Calculate_LineCA_Vectors();
                                                    if (_phaseB != null)
                                                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical1:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical2:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical0:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                // The ABC phase is referred to A and copied directly. The B and C
                                // handlers move their angles back onto A by ±120°.
                                case VirtualTypeEnum.ABC:
                                    _phase.Value = _phaseA.Angle;
                                    break;
                            }
                        });
                }
                WaitQueueUserTask(updateAngle);
            }
            else if (e.PropertyName.Equals("Freq"))
            {
                UserTask updateFreq = null;
                lock (this)
                {
                    if (_phaseA == null || (_virtualType == VirtualTypeEnum.PahseA && Math.Abs(_freq.Value - _phaseA.Freq) < GlobalConstants.epsilon))
                        return;
                }
                if (updateFreq == null)
                {
                    updateFreq = new UserTask(() =>
                    {
                        // The item frequency follows A whatever the virtual type, as long as the A
                        // slot is set. The task reads the channel's Freq when it runs.
                        _freq.LocalValue = _phaseA.Freq;
                    });
                }
                WaitQueueUserTask(updateFreq);
            }
        }

        /// <summary>
        /// Works like the A handler with B as the driving phase. The line cases differ: for LineAB,
        /// B is the end of the line, and for LineBC it is the start.
        /// </summary>
        private void AnalogItemPhaseB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Amp"))
            {
                UserTask updateAmp = null;
                lock (this)
                {
                    if (_phaseB == null || (_virtualType == VirtualTypeEnum.PahseB && Math.Abs(_magnitude.Value - _phaseB.Amp) < GlobalConstants.epsilon))
                        return;
                }
                // For LineCA, the B amplitude is ampC in the limit formula, so the limits are
                // recomputed at once.
                if (_virtualType == VirtualTypeEnum.LineCA)
                    SetPowerMinMax();
                if (updateAmp == null)
                {
                    updateAmp = new UserTask(() =>
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseB:
                                if (_phaseB != null)
                                    _magnitude.LocalValue = _phaseB.Amp;
                                break;
                            // LineAB measured from the B end uses C as the third phase, the same
                            // as the A handler, so changing either end gives one consistent line
                            // magnitude.
                            case VirtualTypeEnum.LineAB:
                                if (_source_type == SourceTypeEnum.Current)
                                    _magnitude.Value = _phaseB.Amp;
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    double value = 2 * Math.Sqrt(Math.Pow(_phaseB.Amp, 2) - Math.Pow(_phaseC != null ? _phaseC.Amp / 2 : math_100_sqrt3 / 2, 2));
                                    if (double.IsNaN(value))
                                    {
                                        value = 0;
                                        _phaseB.Amp = _phaseC != null ? _phaseC.Amp / 2 : math_100_sqrt3 / 2;
                                    }
                                    _magnitude.Value = value;
                                    Calculate_LineAB_Vectors();
                                }
                                break;
                            case VirtualTypeEnum.LineBC:
                                if (_source_type == SourceTypeEnum.Current)
                                    _magnitude.Value = _phaseB.Amp;
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    // LineBC uses B with A as the third phase. Example: B = 57.735
                                    // and A = 57.735 give 100. Unlike LineAB, the phase vectors
                                    // are not redrawn from this path.
                                    double value = 2 * Math.Sqrt(Math.Pow(_phaseB.Amp, 2) - Math.Pow(_phaseA != null ? _phaseA.Amp / 2 : math_100_sqrt3 / 2, 2));
                                    if (double.IsNaN(value))
                                    {
                                        value = 0;
                                        _phaseB.Amp = _phaseA != null ? _phaseA.Amp / 2 : math_100_sqrt3 / 2;
                                    }
                                    _magnitude.Value = value;
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical1:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical2:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical0:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.ABC:
                                _magnitude.Value = _phaseB.Amp;
                                break;
                        }
                    });
                }
                WaitQueueUserTask(updateAmp);
            }
            else if (e.PropertyName.Equals("Angle"))
            {
                UserTask updateAngle = null;
                lock (this)
                {
                    if (_phaseB == null || (_virtualType == VirtualTypeEnum.PahseB && Math.Abs(_phase.Value - _phaseB.Angle) < GlobalConstants.epsilon))
                        return;
                }
                if (updateAngle == null)
                {
                    updateAngle = new UserTask(() =>
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseB:
                                if (_phaseB != null)
                                    _phase.LocalValue = _phaseB.Angle;
                                break;
                            // A current LineAB changed from the B end turns the item to B + π,
                            // because the line runs from A towards B. The write happens only when
                            // the phase differs from B's angle by more than epsilon.
                            case VirtualTypeEnum.LineAB:
                                if (_source_type == SourceTypeEnum.Current)
                                {
                                    if (_magnitude != null && Math.Abs(_magnitude.Value) > GlobalConstants.epsilon)
                                    {
                                        System.Numerics.Complex v = System.Numerics.Complex.FromPolarCoordinates(1, _phase.Value);
                                        if (Math.Abs(v.Phase - System.Numerics.Complex.FromPolarCoordinates(1, _phaseB.Angle).Phase) > GlobalConstants.epsilon)
                                            _phase.Value = Complex.FromPolarCoordinates(1, Math.PI + _phaseB.Angle).Phase;
                                    }
                                }
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    if (Math.Abs(_magnitude.Value) < GlobalConstants.epsilon)
                                    {
                                        _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle + math_90dg).Phase;
                                        if (_phaseC != null)
                                            _phaseC.Angle = Complex.FromPolarCoordinates(1, _phaseB.Angle + Math.PI).Phase;
                                        if (_phaseA != null)
                                            _phaseA.Angle = _phaseB.Angle;
                                    }
                                    else
                                    {
                                        if (Math.Abs(_phaseB.Amp) > GlobalConstants.epsilon)
                                        {
                                            double ang = Math.Acos(_magnitude.Value / (2 * _phaseB.Amp));
                                            if (!double.IsNaN(ang))
                                            {
                                                // Measured from the B end, the triangle angle is
                                                // subtracted and a half turn added: phase = B − ang
                                                // + π. Example: B at −2.0944 and ang 0.5236 give
                                                // 0.5236 rad.
                                                _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle - ang + Math.PI).Phase;
                                                Calculate_LineAB_Vectors();
                                                if (_phaseC != null)
                                                    _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            }
                                        }
                                    }
                                }
                                break;
                            // LineBC starts at B. A current line copies B's angle, and a voltage
                            // line adds the triangle angle, as LineAB does from A.
                            case VirtualTypeEnum.LineBC:
                                if (_source_type == SourceTypeEnum.Current)
                                {
                                    if (Math.Abs(_magnitude.Value) > GlobalConstants.epsilon)
                                    {
                                        _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle).Phase;
                                    }
                                }
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    if (Math.Abs(_magnitude.Value) < GlobalConstants.epsilon)
                                    {
                                        _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle + math_90dg).Phase;
                                        if (_phaseA != null)
                                            _phaseA.Angle = Complex.FromPolarCoordinates(1, _phaseB.Angle + Math.PI).Phase;
                                        if (_phaseC != null)
                                            _phaseC.Angle = _phaseB.Angle;
                                    }
                                    else
                                    {
                                        if (Math.Abs(_phaseB.Amp) > GlobalConstants.epsilon)
                                        {
                                            double ang = Math.Acos(_magnitude.Value / (2 * _phaseB.Amp));
                                            if (!double.IsNaN(ang))
                                            {
                                                // Example: B at −2.0944 and ang 0.5236 give −1.5708
                                                // for the line. A is then set a quarter turn past
                                                // the line, at 0.
                                                _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle + ang).Phase;
                                                Calculate_LineBC_Vectors();
                                                if (_phaseA != null)
                                                    _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            }
                                        }
                                    }
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical1:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical2:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical0:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.ABC:
                                // Moves B back onto the A reference. Example: B at −2.0944 plus
                                // 2.0944 gives 0.
                                _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle + math_120dg).Phase;
                                break;
                        }
                    });
                }
                WaitQueueUserTask(updateAngle);
            }
            else if (e.PropertyName.Equals("Freq"))
            {
                UserTask updateFreq = null;
                lock (this)
                {
                    if (_phaseB == null || (_virtualType == VirtualTypeEnum.PahseB && Math.Abs(_freq.Value - _phaseB.Freq) < GlobalConstants.epsilon))
                        return;
                }
                if (updateFreq == null)
                {
                    updateFreq = new UserTask(() =>
                    {
                        _freq.LocalValue = _phaseB.Freq;
                    });
                }
                WaitQueueUserTask(updateFreq);
            }
        }

        /// <summary>
        /// Works like the A and B handlers with C as the driving phase. For LineBC, C is the end,
        /// and for LineCA it is the start.
        /// </summary>
        private void AnalogItemPhaseC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Amp"))
            {
                UserTask updateAmp = null;
                lock (this)
                {
                    if (_phaseC == null || (_virtualType == VirtualTypeEnum.PahseC && Math.Abs(_magnitude.Value - _phaseC.Amp) < GlobalConstants.epsilon))
                        return;
                }
                // For LineAB, the C amplitude is ampC in the limit formula, so the limits are
                // recomputed at once.
                if (_virtualType == VirtualTypeEnum.LineAB)
                    SetPowerMinMax();
                if (updateAmp == null)
                {
                    updateAmp = new UserTask(() =>
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseC:
                                if (_phaseC != null)
                                    _magnitude.LocalValue = _phaseC.Amp;
                                break;
                            // LineBC measured from the C end uses A as the third phase and then
                            // redraws B and C from the new line value.
                            case VirtualTypeEnum.LineBC:
                                if (_source_type == SourceTypeEnum.Current)
                                    _magnitude.Value = _phaseC.Amp;
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    double value = 2 * Math.Sqrt(Math.Pow(_phaseC.Amp, 2) - Math.Pow(_phaseA != null ? _phaseA.Amp / 2 : math_100_sqrt3 / 2, 2));
                                    if (double.IsNaN(value))
                                    {
                                        value = 0;
                                        _phaseC.Amp = _phaseA != null ? _phaseA.Amp / 2 : math_100_sqrt3 / 2;
                                    }
                                    _magnitude.Value = value;
                                    Calculate_LineBC_Vectors();
                                }
                                break;
                            // LineCA measured from C uses B as the third phase and then redraws C
                            // and A from the new line value.
                            case VirtualTypeEnum.LineCA:
                                if (_source_type == SourceTypeEnum.Current)
                                    _magnitude.Value = _phaseC.Amp;
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    double value = 2 * Math.Sqrt(Math.Pow(_phaseC.Amp, 2) - Math.Pow(_phaseB != null ? _phaseB.Amp / 2 : math_100_sqrt3 / 2, 2));
                                    if (double.IsNaN(value))
                                    {
                                        value = 0;
                                        _phaseC.Amp = _phaseB != null ? _phaseB.Amp / 2 : math_100_sqrt3 / 2;
                                    }
                                    _magnitude.Value = value;
                                    Calculate_LineCA_Vectors();
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical1:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical2:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical0:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.ABC:
                                _magnitude.Value = _phaseC.Amp;
                                break;
                        }
                    });
                }
                WaitQueueUserTask(updateAmp);
            }
            else if (e.PropertyName.Equals("Angle"))
            {
                UserTask updateAngle = null;
                lock (this)
                {
                    if (_phaseC == null || (_virtualType == VirtualTypeEnum.PahseC && Math.Abs(_phase.Value - _phaseC.Angle) < GlobalConstants.epsilon))
                        return;
                }
                if (updateAngle == null)
                {
                    updateAngle = new UserTask(() =>
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseC:
                                if (_phaseC != null)
                                    _phase.LocalValue = _phaseC.Angle;
                                break;
                            // A current LineBC changed from the C end points opposite C. Example:
                            // C at 2.0944 gives 2.0944 + π, normalized to about −1.0472.
                            case VirtualTypeEnum.LineBC:
                                if (_source_type == SourceTypeEnum.Current)
                                {
                                    if (Math.Abs(_magnitude.Value) > GlobalConstants.epsilon)
                                    {
                                        _phase.Value = Complex.FromPolarCoordinates(1, Math.PI + _phaseC.Angle).Phase;
                                    }
                                }
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    if (Math.Abs(_magnitude.Value) < GlobalConstants.epsilon)
                                    {
                                        _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle + math_90dg).Phase;
                                        if (_phaseA != null)
                                            _phaseA.Angle = Complex.FromPolarCoordinates(1, _phaseB.Angle + Math.PI).Phase;
                                        if (_phaseB != null)
                                            _phaseB.Angle = _phaseC.Angle;
                                    }
                                    else
                                    {
                                        if (Math.Abs(_phaseB.Amp) > GlobalConstants.epsilon)
                                        {
                                            double ang = Math.Acos(_magnitude.Value / (2 * _phaseB.Amp));
                                            if (!double.IsNaN(ang))
                                            {
                                                _phase.Value = Complex.FromPolarCoordinates(1, _phaseB.Angle + ang).Phase;
                                                Calculate_LineBC_Vectors();
                                                if (_phaseA != null)
                                                    _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            }
                                        }
                                    }
                                }
                                break;
                            // A current LineCA starts at C, so it copies C's angle whenever the
                            // unit vectors differ by more than epsilon.
                            case VirtualTypeEnum.LineCA:
                                if (_source_type == SourceTypeEnum.Current)
                                {
                                    if (Math.Abs(_magnitude.Value) > GlobalConstants.epsilon)
                                    {
                                        System.Numerics.Complex v = System.Numerics.Complex.FromPolarCoordinates(1, _phase.Value);
                                        if (Math.Abs(v.Phase - System.Numerics.Complex.FromPolarCoordinates(1, _phaseC.Angle).Phase) > GlobalConstants.epsilon)
                                            _phase.Value = Complex.FromPolarCoordinates(1, _phaseC.Angle).Phase;
                                    }
                                }
                                else if (_source_type == SourceTypeEnum.Voltage)
                                {
                                    if (Math.Abs(_magnitude.Value) < GlobalConstants.epsilon)
                                    {
                                        _phase.Value = Complex.FromPolarCoordinates(1, _phaseC.Angle + math_90dg).Phase;
                                        if (_phaseB != null)
                                            _phaseB.Angle = Complex.FromPolarCoordinates(1, _phaseC.Angle + Math.PI).Phase;
                                        if (_phaseA != null)
                                            _phaseA.Angle = _phaseC.Angle;
                                    }
                                    else
                                    {
                                        if (Math.Abs(_phaseA.Amp) > GlobalConstants.epsilon)
                                        {
                                            double ang = Math.Acos(_magnitude.Value / (2 * _phaseC.Amp));
                                            if (!double.IsNaN(ang))
                                            {
                                                _phase.Value = Complex.FromPolarCoordinates(1, _phaseC.Angle + ang).Phase;
                                                Calculate_LineCA_Vectors();
                                                if (_phaseB != null)
                                                    _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            }
                                        }
                                    }
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical1:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical2:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.Symmetrical0:
                                {
                                    Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                    _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                    _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                    SetComplex(result);
                                }
                                break;
                            case VirtualTypeEnum.ABC:
                                // Moves C back onto the A reference. Example: C at 2.0944 minus
                                // 2.0944 gives 0.
                                _phase.Value = Complex.FromPolarCoordinates(1, _phaseC.Angle - math_120dg).Phase;
                                break;
                        }
                    });
                }
                WaitQueueUserTask(updateAngle);
            }
            else if (e.PropertyName.Equals("Freq"))
            {
                UserTask updateFreq = null;
                lock (this)
                {
                    if (_phaseC == null || (_virtualType == VirtualTypeEnum.PahseC && Math.Abs(_freq.Value - _phaseC.Freq) < GlobalConstants.epsilon))
                        return;
                }
                if (updateFreq == null)
                {
                    updateFreq = new UserTask(() =>
                    {
                        _freq.LocalValue = _phaseC.Freq;
                    });
                }
                WaitQueueUserTask(updateFreq);
            }
        }

        /// <summary>
        /// N drives only the Pahse0 item and the sequence items. Line and ABC views ignore its
        /// amplitude and angle.
        /// </summary>
        private void AnalogItemPhaseN_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Amp"))
            {
                UserTask updateAmp = null;
                lock (this)
                {
                    if (_phaseN == null || (_virtualType == VirtualTypeEnum.Pahse0 && Math.Abs(_magnitude.Value - _phaseN.Amp) < GlobalConstants.epsilon))
                        return;
                }
                if (updateAmp == null)
                {
                    updateAmp = new UserTask(() =>
                        {
                            switch (_virtualType)
                            {
                                case VirtualTypeEnum.Pahse0:
                                    if (_phaseN != null)
                                        _magnitude.LocalValue = _phaseN.Amp;
                                    break;
                                case VirtualTypeEnum.Symmetrical1:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical2:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical0:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                            }
                        });
                }
                WaitQueueUserTask(updateAmp);
            }
            else if (e.PropertyName.Equals("Angle"))
            {
                UserTask updateAngle = null;
                lock (this)
                {
                    if (_phaseN == null || (_virtualType == VirtualTypeEnum.Pahse0 && Math.Abs(_phase.Value - _phaseN.Angle) < GlobalConstants.epsilon))
                        return;
                }
                if (updateAngle == null)
                {
                    updateAngle = new UserTask(() =>
                        {
                            switch (_virtualType)
                            {
                                case VirtualTypeEnum.Pahse0:
                                    // The Pahse0 item takes N's angle only when there is no
                                    // short-circuit mode. In the fault modes N is written by
                                    // Calculate_V0_Vector, and its angle is not pulled back into
                                    // the item.
                                    if (_phaseN != null && _short_circuit == ShortCircuitEnum.None)
                                        _phase.LocalValue = _phaseN.Angle;
                                    break;
                                case VirtualTypeEnum.Symmetrical1:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical1(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical2:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical2(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                                case VirtualTypeEnum.Symmetrical0:
                                    {
                                        Complex result = GarsaVex.FromPhaseToSymmetrical0(
                                        _phaseA != null ? _phaseA.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseB != null ? _phaseB.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseC != null ? _phaseC.ToComplex() : System.Numerics.Complex.Zero,
                                        _phaseN != null ? _phaseN.ToComplex() : System.Numerics.Complex.Zero);
                                        SetComplex(result);
                                    }
                                    break;
                            }
                        });
                }
                WaitQueueUserTask(updateAngle);
            }
            else if (e.PropertyName.Equals("Freq"))
            {
                UserTask updateFreq = null;
                lock (this)
                {
                    if (_phaseN == null || (_virtualType == VirtualTypeEnum.Pahse0 && Math.Abs(_freq.Value - _phaseN.Freq) < GlobalConstants.epsilon))
                        return;
                }
                if (updateFreq == null)
                {
                    updateFreq = new UserTask(() =>
                        {
                            // Unlike A, B and C, the N channel sets the item's frequency only for
                            // a Pahse0 item.
                            if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                _freq.LocalValue = _phaseN.Freq;
                        });
                }
                WaitQueueUserTask(updateFreq);
            }
        }

        /// <summary>
        /// The echo tests here do not look at the virtual type, and they check the three values for
        /// null, so events after Dispose return early. The queued task writes only for a PhaseDC
        /// item.
        /// </summary>
        private void AnalogItemPhaseDC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Amp"))
            {
                UserTask updateAmp = null;
                lock (this)
                {
                    if (_phaseDC == null || _magnitude == null || Math.Abs(_magnitude.Value - _phaseDC.Amp) < GlobalConstants.epsilon)
                        return;
                }
                if (updateAmp == null)
                {
                    updateAmp = new UserTask(() =>
                        {
                            switch (_virtualType)
                            {
                                case VirtualTypeEnum.PhaseDC:
                                    if (_phaseDC != null)
                                        _magnitude.LocalValue = _phaseDC.Amp;
                                    break;
                            }
                        });
                }
                WaitQueueUserTask(updateAmp);
            }
            else if (e.PropertyName.Equals("Angle"))
            {
                UserTask updateAngle = null;
                lock (this)
                {
                    if (_phaseDC == null || _phase == null || Math.Abs(_phase.Value - _phaseDC.Angle) < GlobalConstants.epsilon)
                        return;
                }
                if (updateAngle == null)
                {
                    updateAngle = new UserTask(() =>
                        {
                            switch (_virtualType)
                            {
                                case VirtualTypeEnum.PhaseDC:
                                    if (_phaseDC != null)
                                        _phase.LocalValue = _phaseDC.Angle;
                                    break;
                            }
                        });
                }
                WaitQueueUserTask(updateAngle);
            }
            else if (e.PropertyName.Equals("Freq"))
            {
                UserTask updateFreq = null;
                lock (this)
                {
                    if (_phaseDC == null || _freq == null || Math.Abs(_freq.Value - _phaseDC.Freq) < GlobalConstants.epsilon)
                        return;
                }
                if (updateFreq == null)
                {
                    updateFreq = new UserTask(() =>
                        {
                            if (_virtualType == VirtualTypeEnum.PhaseDC && _phaseDC != null)
                                _freq.LocalValue = _phaseDC.Freq;
                        });
                }
                WaitQueueUserTask(updateFreq);
            }
        }

        /// <summary>
        /// Checks a proposed magnitude before it is applied, and only in Symmetrical mode. It
        /// rebuilds all four phase vectors as they would be with the new value and sets e.Cancel on
        /// the first one outside its channel's soft limits.
        /// </summary>
        internal void OnMagnitudeValueChanging(QuaneDor.Info.ViewModel.AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            if (_short_circuit == ShortCircuitEnum.Symmetrical)
            {
                // The three sibling sequence values as they stand now. The one this item
                // represents is replaced below by the proposed magnitude at the item's current
                // phase.
                Complex summetrical1 = ToComplex(Summetrical1);
                Complex summetrical2 = ToComplex(Summetrical2);
                Complex summetrical0 = ToComplex(Summetrical0);
                switch (_virtualType)
                {
                    case VirtualTypeEnum.Symmetrical1:
                        summetrical1 = System.Numerics.Complex.FromPolarCoordinates((double)e.NewValue, _phase.Value);
                        break;
                    case VirtualTypeEnum.Symmetrical2:
                        summetrical2 = System.Numerics.Complex.FromPolarCoordinates((double)e.NewValue, _phase.Value);
                        break;
                    case VirtualTypeEnum.Symmetrical0:
                        summetrical0 = System.Numerics.Complex.FromPolarCoordinates((double)e.NewValue, _phase.Value);
                        break;
                }

                // GarsaVex turns the three sequence vectors into the A, B, C and N vectors to be
                // checked.
                Complex phaseA = GarsaVex.PhaseAFromSymmetrical(summetrical1, summetrical2, summetrical0);
                Complex phaseB = GarsaVex.PhaseBFromSymmetrical(summetrical1, summetrical2, summetrical0);
                Complex phaseC = GarsaVex.PhaseCFromSymmetrical(summetrical1, summetrical2, summetrical0);
                Complex phaseN = GarsaVex.Phase0FromSymmetrical(summetrical1, summetrical2, summetrical0);

                // Each candidate vector is paired with its channel's AnalogInfo. A missing channel
                // or missing AnalogInfo gives null, and that phase is not checked.
                Tuple<Complex, IAnalogInfo>[] list = new Tuple<Complex, IAnalogInfo>[]
                {
                    Tuple.Create(phaseA,_phaseA != null? (IAnalogInfo)GetPropValue(_phaseA, "AnalogInfo"):null),
                    Tuple.Create(phaseB,_phaseB != null? (IAnalogInfo)GetPropValue(_phaseB, "AnalogInfo"):null),
                    Tuple.Create(phaseC,_phaseC != null? (IAnalogInfo)GetPropValue(_phaseC, "AnalogInfo"):null),
                    Tuple.Create(phaseN,_phaseN != null? (IAnalogInfo)GetPropValue(_phaseN, "AnalogInfo"):null)
                };
                foreach (Tuple<Complex, IAnalogInfo> item in list)
                {
                    if (item.Item2 != null)
                    {
                        // Example: if the proposed value would put phase A at magnitude 120 while
                        // its channel allows at most 100, the edit is cancelled and no other phase
                        // is checked.
                        if (item.Item1.Magnitude > item.Item2.Magnitude.Max || item.Item1.Magnitude < item.Item2.Magnitude.Min)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // Complex.Phase is in the range −π to π, so the channel's phase limits are
                        // compared on that range.
                        if (item.Item1.Phase > item.Item2.Phase.Max || item.Item1.Phase < item.Item2.Phase.Min)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes an accepted magnitude edit to the channels according to the short-circuit mode.
        /// Every branch queues one UserTask. There is no default, so None and any other value write
        /// nothing to the channels.
        /// </summary>
        internal void OnMagnitudeValueChanged(QuaneDor.Info.ViewModel.AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {

            switch (_short_circuit)
            {
                // Singl writes the new value only to the channel matching the virtual type. After
                // A, B or C it recomputes N as their sum, so N follows the edit.
                case ShortCircuitEnum.Singl:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                    {
                                        _phaseA.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                    {
                                        _phaseB.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC && _phaseC != null)
                                    {
                                        _phaseC.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                    {
                                        _phaseN.Amp = (double)e.NewValue;
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PhaseDC && _phaseDC != null)
                                    {
                                        _phaseDC.Amp = (double)e.NewValue;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // AN keeps B and C paired. Editing either one sets both amplitudes, while A and N
                // are written alone.
                case ShortCircuitEnum.AN:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                    {
                                        _phaseA.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                    {
                                        if (_phaseB != null)
                                            _phaseB.Amp = (double)e.NewValue;
                                        if (_phaseC != null)
                                            _phaseC.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC)
                                    {
                                        if (_phaseB != null)
                                            _phaseB.Amp = (double)e.NewValue;
                                        if (_phaseC != null)
                                            _phaseC.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                    {
                                        _phaseN.Amp = (double)e.NewValue;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // BN pairs A with C. Editing either one sets both, and B is written alone.
                case ShortCircuitEnum.BN:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                    {
                                        _phaseA.Amp = (double)e.NewValue;
                                        _phaseC.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                    {
                                        _phaseB.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC && _phaseC != null)
                                    {
                                        _phaseA.Amp = (double)e.NewValue;
                                        _phaseC.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                    {
                                        _phaseN.Amp = (double)e.NewValue;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // CN pairs A with B. Editing either one sets both, and C is written alone.
                case ShortCircuitEnum.CN:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                    {
                                        _phaseA.Amp = (double)e.NewValue;
                                        _phaseB.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                    {
                                        _phaseA.Amp = (double)e.NewValue;
                                        _phaseB.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC && _phaseC != null)
                                    {
                                        _phaseC.Amp = (double)e.NewValue;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                    {
                                        _phaseN.Amp = (double)e.NewValue;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // AB: a LineAB edit redraws A and B from the line vector and then N. A PahseC edit
                // sets C's amplitude to this item's magnitude, keeps the current A−B line while C
                // moves, and then recomputes N.
                case ShortCircuitEnum.AB:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.LineAB)
                                    {
                                        if (_phaseA != null || _phaseB != null)
                                        {
                                            Calculate_LineAB_Vectors();
                                            Calculate_V0_Vector();
                                        }
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC)
                                    {
                                        if (_phaseC != null)
                                            _phaseC.Amp = _magnitude.Value;
                                        if (_phaseA != null || _phaseB != null)
                                        {
                                            // A missing end is rebuilt as the negative sum of the
                                            // other two, so the line is taken from the vectors
                                            // that exist. Example: with A missing, A counts as −(B
                                            // + C).
                                            Calculate_LineAB_Vectors((_phaseA != null ? _phaseA.ToComplex() : -(_phaseB.ToComplex() + _phaseC.ToComplex())) - (_phaseB != null ? _phaseB.ToComplex() : -(_phaseA.ToComplex() + _phaseC.ToComplex())));
                                        }
                                        Calculate_V0_Vector();
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // BC, built like AB: a LineBC edit redraws B and C, and a PahseA edit sets A and
                // keeps the current B−C line.
                case ShortCircuitEnum.BC:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.LineBC)
                                    {
                                        if (_phaseB != null || _phaseC != null)
                                        {
                                            Calculate_LineBC_Vectors();
                                            Calculate_V0_Vector();
                                        }
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseA)
                                    {
                                        if (_phaseA != null)
                                            _phaseA.Amp = _magnitude.Value;
                                        if (_phaseB != null || _phaseC != null)
                                        {
                                            Calculate_LineBC_Vectors((_phaseB == null ? -(_phaseA.ToComplex() + _phaseC.ToComplex()) : _phaseB.ToComplex()) - (_phaseC != null ? _phaseC.ToComplex() : -(_phaseA.ToComplex() + _phaseB.ToComplex())));
                                        }
                                        Calculate_V0_Vector();
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // CA, built like AB: a LineCA edit redraws C and A, and a PahseB edit sets B and
                // keeps the current C−A line.
                case ShortCircuitEnum.CA:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.LineCA)
                                    {
                                        if (_phaseA != null || _phaseC != null)
                                        {
                                            Calculate_LineCA_Vectors();
                                            Calculate_V0_Vector();
                                        }
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB)
                                    {
                                        if (_phaseB != null)
                                            _phaseB.Amp = _magnitude.Value;
                                        if (_phaseA != null || _phaseC != null)
                                        {
                                            Calculate_LineCA_Vectors((_phaseC == null ? -(_phaseA.ToComplex() + _phaseB.ToComplex()) : _phaseC.ToComplex()) - (_phaseA == null ? -(_phaseB.ToComplex() + _phaseC.ToComplex()) : _phaseA.ToComplex()));
                                        }
                                        Calculate_V0_Vector();
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // ABC sets all three phases from this item: the same magnitude, with B at −120°
                // and C at +120° from the item phase. Example: magnitude 57.735 at 0 gives B at
                // −2.0944 and C at 2.0944.
                case ShortCircuitEnum.ABC:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                            {
                                {
                                    if (_phaseA != null)
                                    {
                                        _phaseA.Amp = _magnitude.Value;
                                        _phaseA.Angle = _phase.Value;
                                        Calculate_V0_Vector();
                                    }
                                    if (_phaseB != null)
                                    {
                                        _phaseB.Amp = _magnitude.Value;
                                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    if (_phaseC != null)
                                    {
                                        _phaseC.Amp = _magnitude.Value;
                                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    // This runs after the V0 recomputations above, so N ends with
                                    // amplitude 0 and keeps the angle the last V0 call left on it.
                                    if (_phaseN != null)
                                    {
                                        _phaseN.Amp = 0;
                                    }
                                }
                            });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
                // By the time this runs, the edit has already been applied, so every sibling is
                // read at its current value and the phases are rebuilt from all three sequence
                // items.
                case ShortCircuitEnum.Symmetrical:
                    {
                        UserTask updateMagnitude3 = null;
                        if (updateMagnitude3 == null)
                        {
                            updateMagnitude3 = new UserTask(() =>
                                {
                                    Complex phaseA = GarsaVex.PhaseAFromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                    Complex phaseB = GarsaVex.PhaseBFromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                    Complex phaseC = GarsaVex.PhaseCFromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                    Complex phaseN = GarsaVex.Phase0FromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                    if (_phaseA != null)
                                    {
                                        // A nonzero result writes magnitude and angle together. A
                                        // result within epsilon of zero writes only Amp = 0, so
                                        // the channel keeps its last angle instead of taking the
                                        // meaningless angle of a zero vector.
                                        if (Math.Abs(_phaseA.Amp - phaseA.Magnitude) > GlobalConstants.epsilon)
                                        {
                                            if (Math.Abs(phaseA.Magnitude) > GlobalConstants.epsilon)
                                                _phaseA.SetComplex(phaseA);
                                            else
                                                _phaseA.Amp = phaseA.Magnitude;
                                        }
                                        else
                                        {
                                            if (Math.Abs(phaseA.Magnitude) > GlobalConstants.epsilon)
                                                _phaseA.SetComplex(phaseA);
                                        }
                                    }
                                    if (_phaseB != null)
                                    {
                                        if (Math.Abs(_phaseB.Amp - phaseB.Magnitude) > GlobalConstants.epsilon)
                                        {
                                            if (Math.Abs(phaseB.Magnitude) > GlobalConstants.epsilon)
                                                _phaseB.SetComplex(phaseB);
                                            else
                                                _phaseB.Amp = phaseB.Magnitude;
                                        }
                                        else
                                        {
                                            if (Math.Abs(phaseB.Magnitude) > GlobalConstants.epsilon)
                                                _phaseB.SetComplex(phaseB);
                                        }
                                    }
                                    if (_phaseC != null)
                                    {
                                        if (Math.Abs(_phaseC.Amp - phaseC.Magnitude) > GlobalConstants.epsilon)
                                        {
                                            if (Math.Abs(phaseC.Magnitude) > GlobalConstants.epsilon)
                                                _phaseC.SetComplex(phaseC);
                                            else
                                                _phaseC.Amp = phaseC.Magnitude;
                                        }
                                        else
                                        {
                                            if (Math.Abs(phaseC.Magnitude) > GlobalConstants.epsilon)
                                                _phaseC.SetComplex(phaseC);
                                        }
                                        if (_phaseN != null)
                                        {
                                            if (Math.Abs(_phaseN.Amp - phaseN.Magnitude) > GlobalConstants.epsilon)
                                            {
                                                if (Math.Abs(phaseN.Magnitude) > GlobalConstants.epsilon)
                                                {
                                                    _phaseN.SetComplex(phaseN);
                                                }
                                                else
                                                    _phaseN.Amp = phaseN.Magnitude;
                                            }
                                            else
                                            {
                                                if (Math.Abs(phaseN.Magnitude) > GlobalConstants.epsilon)
                                                {
                                                    _phaseN.SetComplex(phaseN);
                                                }
                                            }
                                        }
                                    }
                                });
                        }
                        WaitQueueUserTask(updateMagnitude3);
                    }
                    break;
            }
        }

        /// <summary>
        /// The angle counterpart of OnMagnitudeValueChanging: in Symmetrical mode it rebuilds all
        /// phases with the proposed angle at the current magnitude and cancels the edit if any
        /// phase would leave its channel's soft limits.
        /// </summary>
        internal void OnPhaseValueChanging(QuaneDor.Info.ViewModel.AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            if (_short_circuit == ShortCircuitEnum.Symmetrical)
            {
                Complex summetrical1 = ToComplex(Summetrical1);
                Complex summetrical2 = ToComplex(Summetrical2);
                Complex summetrical0 = ToComplex(Summetrical0);
                switch (_virtualType)
                {
                    case VirtualTypeEnum.Symmetrical1:
                        // The item's own sequence value uses the proposed angle and the magnitude
                        // as it stands, so magnitude and angle edits are each checked on their
                        // own.
                        summetrical1 = System.Numerics.Complex.FromPolarCoordinates(_magnitude.Value, (double)e.NewValue);
                        break;
                    case VirtualTypeEnum.Symmetrical2:
                        summetrical2 = System.Numerics.Complex.FromPolarCoordinates(_magnitude.Value, (double)e.NewValue);
                        break;
                    case VirtualTypeEnum.Symmetrical0:
                        summetrical0 = System.Numerics.Complex.FromPolarCoordinates(_magnitude.Value, (double)e.NewValue);
                        break;
                }

                Complex phaseA = GarsaVex.PhaseAFromSymmetrical(summetrical1, summetrical2, summetrical0);
                Complex phaseB = GarsaVex.PhaseBFromSymmetrical(summetrical1, summetrical2, summetrical0);
                Complex phaseC = GarsaVex.PhaseCFromSymmetrical(summetrical1, summetrical2, summetrical0);
                Complex phaseN = GarsaVex.Phase0FromSymmetrical(summetrical1, summetrical2, summetrical0);

                Tuple<Complex, IAnalogInfo>[] list = new Tuple<Complex, IAnalogInfo>[]
                {
                    Tuple.Create(phaseA,_phaseA != null? (IAnalogInfo)GetPropValue(_phaseA, "AnalogInfo"):null),
                    Tuple.Create(phaseB,_phaseB != null? (IAnalogInfo)GetPropValue(_phaseB, "AnalogInfo"):null),
                    Tuple.Create(phaseC,_phaseC != null? (IAnalogInfo)GetPropValue(_phaseC, "AnalogInfo"):null),
                    Tuple.Create(phaseN,_phaseN != null? (IAnalogInfo)GetPropValue(_phaseN, "AnalogInfo"):null)
                };
                foreach (Tuple<Complex, IAnalogInfo> item in list)
                {
                    if (item.Item2 != null)
                    {
                        if (item.Item1.Magnitude > item.Item2.Magnitude.Max || item.Item1.Magnitude < item.Item2.Magnitude.Min)
                        {
                            e.Cancel = true;
                            return;
                        }

                        if (item.Item1.Phase > item.Item2.Phase.Max || item.Item1.Phase < item.Item2.Phase.Min)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes an accepted phase edit to the channels according to the short-circuit mode.
        /// Unlike the magnitude path, it has a default branch.
        /// </summary>
        internal void OnPhaseValueChanged(QuaneDor.Info.ViewModel.AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            switch (_short_circuit)
            {
                // Singl turns only the matching channel. After A, B or C, N is recomputed as the
                // sum of the three.
                case ShortCircuitEnum.Singl:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                    {
                                        _phaseA.Angle = _phase.Value;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                    {
                                        _phaseB.Angle = _phase.Value;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC && _phaseC != null)
                                    {
                                        _phaseC.Angle = _phase.Value;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                    {
                                        _phaseN.Angle = _phase.Value;
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PhaseDC && _phaseDC != null)
                                    {
                                        _phaseDC.Angle = _phase.Value;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // In single-phase-to-neutral modes the three phases stay 120° apart around the
                // edited one. Example: A set to 0.5 gives B 0.5 − 2.0944 = −1.5944 and C 0.5 +
                // 2.0944 = 2.5944. N is then recomputed.
                case ShortCircuitEnum.AN:
                case ShortCircuitEnum.BN:
                case ShortCircuitEnum.CN:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                    {
                                        _phaseA.Angle = _phase.Value;
                                        if (_phaseB != null)
                                            _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_120dg).Phase;
                                        if (_phaseC != null)
                                            _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                    {
                                        _phaseB.Angle = _phase.Value;
                                        if (_phaseA != null)
                                            _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_120dg).Phase;
                                        if (_phaseC != null)
                                            _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC && _phaseC != null)
                                    {
                                        _phaseC.Angle = _phase.Value;
                                        if (_phaseA != null)
                                            _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_120dg).Phase;
                                        if (_phaseB != null)
                                            _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                    {
                                        _phaseN.Angle = _phase.Value;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // AB: turning LineAB puts C a quarter turn ahead of the line before A and B are
                // redrawn, so the redraw uses the new C vector. Turning PahseC moves C and turns
                // the LineAB sibling a quarter turn behind it.
                case ShortCircuitEnum.AB:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.LineAB)
                                    {
                                        if (_phaseA != null || _phaseB != null)
                                        {
                                            if (_phaseC != null)
                                                _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            Calculate_LineAB_Vectors();
                                            Calculate_V0_Vector();
                                        }
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseC)
                                    {
                                        if (_phaseC != null)
                                            _phaseC.Angle = _phase.Value;
                                        if (_phaseA != null && _lineAB != null && _phaseC != null && _lineAB.Phase != null)
                                        {
                                            // This goes through the sibling's public Phase value,
                                            // so its own OnPhaseValueChanged runs and redraws A
                                            // and B. The BC and CA branches write the sibling's
                                            // LocalValue instead.
                                            _lineAB.Phase.Value = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                                        }
                                        Calculate_V0_Vector();
                                    }
                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // BC, built like AB: turning LineBC puts A a quarter turn ahead, and turning
                // PahseA sets the LineBC sibling a quarter turn behind A.
                case ShortCircuitEnum.BC:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.LineBC)
                                    {
                                        if (_phaseC != null || _phaseB != null)
                                        {
                                            if (_phaseA != null)
                                                _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            Calculate_LineBC_Vectors();
                                            Calculate_V0_Vector();
                                        }
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseA)
                                    {
                                        if (_phaseA != null)
                                            _phaseA.Angle = _phase.Value;
                                        if (_lineBC != null && _lineBC._phase != null)
                                        {
                                            // The sibling's private _phase is reachable because it
                                            // is the same class. LocalValue skips NaN and
                                            // within-epsilon changes and marks the change as
                                            // local.
                                            _lineBC._phase.LocalValue = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                                        }
                                        Calculate_V0_Vector();
                                    }
                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // CA, built like AB: turning LineCA puts B a quarter turn ahead, and turning
                // PahseB sets the LineCA sibling a quarter turn behind B.
                case ShortCircuitEnum.CA:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {
                                    if (_virtualType == VirtualTypeEnum.LineCA)
                                    {
                                        if (_phaseC != null || _phaseA != null)
                                        {
                                            if (_phaseB != null)
                                                _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_90dg).Phase;
                                            Calculate_LineCA_Vectors();
                                            Calculate_V0_Vector();
                                        }
                                    }
                                    else if (_virtualType == VirtualTypeEnum.PahseB)
                                    {
                                        if (_phaseB != null)
                                            _phaseB.Angle = _phase.Value;
                                        if (_lineCA != null && _lineCA._phase != null)
                                        {
                                            _lineCA._phase.LocalValue = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                                        }
                                        Calculate_V0_Vector();
                                    }
                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // The same rebuild as the magnitude path for ABC: all three phases are rewritten
                // from this item's magnitude and angle, and N's amplitude is set to 0 last.
                case ShortCircuitEnum.ABC:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {
                                    if (_phaseA != null)
                                    {
                                        _phaseA.Amp = _magnitude.Value;
                                        _phaseA.Angle = _phase.Value;
                                        Calculate_V0_Vector();
                                    }
                                    if (_phaseB != null)
                                    {
                                        _phaseB.Amp = _magnitude.Value;
                                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    if (_phaseC != null)
                                    {
                                        _phaseC.Amp = _magnitude.Value;
                                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value + math_120dg).Phase;
                                        Calculate_V0_Vector();
                                    }
                                    if (_phaseN != null)
                                    {
                                        _phaseN.Amp = 0;
                                    }
                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // The rebuild from the three sibling sequence items, as in the magnitude path. A
                // phase whose result is within epsilon of zero keeps its last angle.
                case ShortCircuitEnum.Symmetrical:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                            {
                                Complex phaseA = GarsaVex.PhaseAFromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                Complex phaseB = GarsaVex.PhaseBFromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                Complex phaseC = GarsaVex.PhaseCFromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                Complex phaseN = GarsaVex.Phase0FromSymmetrical(ToComplex(Summetrical1), ToComplex(Summetrical2), ToComplex(Summetrical0));
                                if (_phaseA != null)
                                {
                                    if (Math.Abs(_phaseA.Amp - phaseA.Magnitude) > GlobalConstants.epsilon)
                                    {
                                        if (Math.Abs(phaseA.Magnitude) > GlobalConstants.epsilon)
                                            _phaseA.SetComplex(phaseA);
                                        else
                                            _phaseA.Amp = phaseA.Magnitude;
                                    }
                                    else
                                    {
                                        if (Math.Abs(phaseA.Magnitude) > GlobalConstants.epsilon)
                                            _phaseA.SetComplex(phaseA);
                                    }
                                }
                                if (_phaseB != null)
                                {
                                    if (Math.Abs(_phaseB.Amp - phaseB.Magnitude) > GlobalConstants.epsilon)
                                    {
                                        if (Math.Abs(phaseB.Magnitude) > GlobalConstants.epsilon)
                                            _phaseB.SetComplex(phaseB);
                                        else
                                            _phaseB.Amp = phaseB.Magnitude;
                                    }
                                    else
                                    {
                                        if (Math.Abs(phaseB.Magnitude) > GlobalConstants.epsilon)
                                            _phaseB.SetComplex(phaseB);
                                    }
                                }
                                if (_phaseC != null)
                                {
                                    if (Math.Abs(_phaseC.Amp - phaseC.Magnitude) > GlobalConstants.epsilon)
                                    {
                                        if (Math.Abs(phaseC.Magnitude) > GlobalConstants.epsilon)
                                            _phaseC.SetComplex(phaseC);
                                        else
                                            _phaseC.Amp = phaseC.Magnitude;
                                    }
                                    else
                                    {
                                        if (Math.Abs(phaseC.Magnitude) > GlobalConstants.epsilon)
                                            _phaseC.SetComplex(phaseC);
                                    }
                                    if (_phaseN != null)
                                    {
                                        if (Math.Abs(_phaseN.Amp - phaseN.Magnitude) > GlobalConstants.epsilon)
                                        {
                                            if (Math.Abs(phaseN.Magnitude) > GlobalConstants.epsilon)
                                            {
                                                _phaseN.SetComplex(phaseN);
                                            }
                                            else
                                                _phaseN.Amp = phaseN.Magnitude;
                                        }
                                        else
                                        {
                                            if (Math.Abs(phaseN.Magnitude) > GlobalConstants.epsilon)
                                            {
                                                _phaseN.SetComplex(phaseN);
                                            }
                                        }
                                    }
                                }
                            });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
                // Other modes, including None, still queue a task, but it does nothing.
                default:
                    {
                        UserTask updateAngle3 = null;
                        if (updateAngle3 == null)
                        {
                            updateAngle3 = new UserTask(() =>
                                {

                                });
                        }
                        WaitQueueUserTask(updateAngle3);
                    }
                    break;
            }
        }

        /// <summary>
        /// Frequency edits are never checked or cancelled, so any value reaches OnFreqValueChanged.
        /// </summary>
        internal void OnFreqValueChanging(QuaneDor.Info.ViewModel.AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
        }

        /// <summary>
        /// The outer task only decides which inner task to queue, and the inner one reads
        /// e.NewValue when it runs. Both go through WaitQueueUserTask.
        /// </summary>
        internal void OnFreqValueChanged(QuaneDor.Info.ViewModel.AnalogData sender, AnalogData.AnalogDataEventArgs e)
        {
            WaitQueueUserTask(new UserTask(() =>
            {
                switch (_short_circuit)
                {
                    // Singl writes the frequency only to the channel of the matching virtual type,
                    // DC included.
                    case ShortCircuitEnum.Singl:
                        {
                            UserTask updateFreq3 = null;
                            if (updateFreq3 == null)
                            {
                                updateFreq3 = new UserTask(() =>
                                    {
                                        if (_virtualType == VirtualTypeEnum.PahseA && _phaseA != null)
                                            _phaseA.Freq = (double)e.NewValue;
                                        else if (_virtualType == VirtualTypeEnum.PahseB && _phaseB != null)
                                            _phaseB.Freq = (double)e.NewValue;
                                        else if (_virtualType == VirtualTypeEnum.PahseC && _phaseC != null)
                                            _phaseC.Freq = (double)e.NewValue;
                                        else if (_virtualType == VirtualTypeEnum.Pahse0 && _phaseN != null)
                                            _phaseN.Freq = (double)e.NewValue;
                                        else if (_virtualType == VirtualTypeEnum.PhaseDC && _phaseDC != null)
                                            _phaseDC.Freq = (double)e.NewValue;
                                    });
                            }
                            WaitQueueUserTask(updateFreq3);
                        }
                        break;
                    // Every other mode gives A, B, C and N the same frequency. The DC channel is
                    // left unchanged here.
                    default:
                        {
                            UserTask updateFreq3 = null;
                            if (updateFreq3 == null)
                            {
                                updateFreq3 = new UserTask(() =>
                                    {
                                        if (_phaseA != null)
                                            _phaseA.Freq = (double)e.NewValue;
                                        if (_phaseB != null)
                                            _phaseB.Freq = (double)e.NewValue;
                                        if (_phaseC != null)
                                            _phaseC.Freq = (double)e.NewValue;
                                        if (_phaseN != null)
                                            _phaseN.Freq = (double)e.NewValue;
                                    });
                            }
                            WaitQueueUserTask(updateFreq3);
                        }
                        break;
                }
            }));
        }

        #region Complex
        /// <summary>
        /// Turns another item's magnitude and phase into a vector, with null counting as zero.
        /// Example: magnitude 10 at phase π/2 gives (0, 10).
        /// </summary>
        internal System.Numerics.Complex ToComplex(AnalogItem item)
        {
            if (item == null)
                return Complex.Zero;
            else
                return System.Numerics.Complex.FromPolarCoordinates(item.Magnitude.Value, item.Phase.Value);
        }

        /// <summary>
        /// Writes both values through LocalValue. Below epsilon the phase is reset to 0 as well, so
        /// a vanishing result does not leave a stale angle. Example: a magnitude of 2 at angle −1.0
        /// is stored as is, while 0 at any angle gives 0 and 0.
        /// </summary>
        internal void SetComplex(System.Numerics.Complex cmp)
        {
            if (cmp.Magnitude > GlobalConstants.epsilon)
            {
                _magnitude.LocalValue = cmp.Magnitude;
                _phase.LocalValue = cmp.Phase;
            }
            else
            {
                _magnitude.LocalValue = 0;
                _phase.LocalValue = 0;
            }
        }
        #endregion Complex

        #region Short Circuit
        /// <summary>
        /// Redraws A and B from a line vector. Both phases must exist. If no vector is passed, only
        /// a LineAB item derives one from its own magnitude and phase, and other items return
        /// without writing.
        /// </summary>
        private void Calculate_LineAB_Vectors(Complex? cmp = null)
        {
            if (_phaseA == null || _phaseB == null)
                return;

            if (cmp == null)
            {
                if (_virtualType == VirtualTypeEnum.LineAB)
                {
                    // A current line value is doubled before conversion. Example: magnitude 5
                    // gives a 10-long vector. A voltage line is used as it is.
                    cmp = _source_type == SourceTypeEnum.Current ? 2 * Complex.FromPolarCoordinates(_magnitude.Value, _phase.Value) : Complex.FromPolarCoordinates(_magnitude.Value, _phase.Value);
                }
                else return;
            }

            // GarsaVex splits the line vector into the start (A) and end (B) phase vectors. The
            // third phase C is included only for voltage sources, so current lines are split from
            // the line vector alone.
            Complex a = GarsaVex.FromLineToPhaseStart_Voltage(cmp.HasValue ? cmp.Value : Complex.Zero, _phaseC != null && _source_type != SourceTypeEnum.Current ? _phaseC.ToComplex() : Complex.Zero, true);
            Complex b = GarsaVex.FromLineToPhaseEnd_Voltage(cmp.HasValue ? cmp.Value : Complex.Zero, _phaseC != null && _source_type != SourceTypeEnum.Current ? _phaseC.ToComplex() : Complex.Zero, true);
            Complex c = _phaseC != null ? System.Numerics.Complex.FromPolarCoordinates(_phaseC.Amp, _phaseC.Angle) : Complex.Zero;
            // With both the line and C at zero there is nothing to split. A and B get zero
            // amplitude and an angle from the item: a quarter turn back for LineAB, half a turn
            // back otherwise.
            if (c == Complex.Zero && cmp == Complex.Zero)
            {
                if (_virtualType == VirtualTypeEnum.LineAB)
                {
                    if (_phaseA != null)
                    {
                        _phaseA.Amp = 0;
                        _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                    }
                    if (_phaseB != null)
                    {
                        _phaseB.Amp = 0;
                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                    }
                }
                else
                {
                    if (_phaseA != null)
                    {
                        _phaseA.Amp = 0;
                        _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value - Math.PI).Phase;
                    }
                    if (_phaseB != null)
                    {
                        _phaseB.Amp = 0;
                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - Math.PI).Phase;
                    }
                }
                return;
            }

            if (_phaseA != null)
            {
                // A zero voltage line with C still present puts A and B together at half of C,
                // opposite to C. Example: C = 57.735 at 2.0944 gives A = B = 28.87 at about
                // −1.0472.
                _phaseA.SetComplex(cmp != Complex.Zero || _source_type == SourceTypeEnum.Current ? a : Complex.FromPolarCoordinates(_phaseC.Amp / 2, _phaseC.Angle + Math.PI));
            }

            if (_phaseB != null)
            {
                _phaseB.SetComplex(cmp != Complex.Zero || _source_type == SourceTypeEnum.Current ? b : Complex.FromPolarCoordinates(_phaseC.Amp / 2, _phaseC.Angle + Math.PI));
            }
        }

        /// <summary>
        /// The same split for the B–C pair, with A as the third phase. If no vector is passed, only
        /// a LineBC item derives one.
        /// </summary>
        private void Calculate_LineBC_Vectors(Complex? cmp = null)
        {
            if (_phaseB == null || _phaseC == null)
                return;

            if (cmp == null)
            {
                if (_virtualType == VirtualTypeEnum.LineBC)
                {
                    cmp = _source_type == SourceTypeEnum.Current ? 2 * Complex.FromPolarCoordinates(_magnitude.Value, _phase.Value) : Complex.FromPolarCoordinates(_magnitude.Value, _phase.Value);
                }
                else return;
            }

            Complex a = GarsaVex.FromLineToPhaseStart_Voltage(cmp.HasValue ? cmp.Value : Complex.Zero, _phaseA != null && _source_type != SourceTypeEnum.Current ? _phaseA.ToComplex() : Complex.Zero, true);
            Complex b = GarsaVex.FromLineToPhaseEnd_Voltage(cmp.HasValue ? cmp.Value : Complex.Zero, _phaseA != null && _source_type != SourceTypeEnum.Current ? _phaseA.ToComplex() : Complex.Zero, true);
            Complex c = _phaseA != null ? System.Numerics.Complex.FromPolarCoordinates(_phaseA.Amp, _phaseA.Angle) : Complex.Zero;
            // B and C are cleared only when both the line and A are zero. The angles follow the
            // same quarter-turn or half-turn rule as AB.
            if (c == Complex.Zero && cmp == Complex.Zero)
            {
                if (_virtualType == VirtualTypeEnum.LineBC)
                {
                    if (_phaseB != null)
                    {
                        _phaseB.Amp = 0;
                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                    }
                    if (_phaseC != null)
                    {
                        _phaseC.Amp = 0;
                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                    }
                }
                else
                {
                    if (_phaseB != null)
                    {
                        _phaseB.Amp = 0;
                        _phaseB.Angle = Complex.FromPolarCoordinates(1, _phase.Value - Math.PI).Phase;
                    }
                    if (_phaseC != null)
                    {
                        _phaseC.Amp = 0;
                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value - Math.PI).Phase;
                    }
                }
                return;
            }

            if (_phaseB != null)
            {
                _phaseB.SetComplex(cmp != Complex.Zero || _source_type == SourceTypeEnum.Current ? a : Complex.FromPolarCoordinates(_phaseA.Amp / 2, _phaseA.Angle + Math.PI));
            }

            if (_phaseC != null)
            {
                _phaseC.SetComplex(cmp != Complex.Zero || _source_type == SourceTypeEnum.Current ? b : Complex.FromPolarCoordinates(_phaseA.Amp / 2, _phaseA.Angle + Math.PI));
            }
        }

        /// <summary>
        /// The same split for the C–A pair, with B as the third phase. C is the start and A is the
        /// end, so C gets the start vector.
        /// </summary>
        private void Calculate_LineCA_Vectors(Complex? cmp = null)
        {
            if (_phaseA == null || _phaseC == null)
                return;

            if (cmp == null)
            {
                if (_virtualType == VirtualTypeEnum.LineCA)
                {
                    cmp = _source_type == SourceTypeEnum.Current ? 2 * Complex.FromPolarCoordinates(_magnitude.Value, _phase.Value) : Complex.FromPolarCoordinates(_magnitude.Value, _phase.Value);
                }
                else return;
            }
            // A NaN line vector, for example from a NaN magnitude, stops here before any channel
            // is written.
            if (double.IsNaN(cmp.Value.Magnitude) || double.IsNaN(cmp.Value.Phase))
                return;
            Complex a = GarsaVex.FromLineToPhaseStart_Voltage(cmp.HasValue ? cmp.Value : Complex.Zero, _phaseB != null && _source_type != SourceTypeEnum.Current ? _phaseB.ToComplex() : Complex.Zero, true);
            Complex b = GarsaVex.FromLineToPhaseEnd_Voltage(cmp.HasValue ? cmp.Value : Complex.Zero, _phaseB != null && _source_type != SourceTypeEnum.Current ? _phaseB.ToComplex() : Complex.Zero, true);
            Complex c = _phaseB != null ? System.Numerics.Complex.FromPolarCoordinates(_phaseB.Amp, _phaseB.Angle) : Complex.Zero;
            if (c == Complex.Zero && cmp == Complex.Zero)
            {
                if (_virtualType == VirtualTypeEnum.LineCA)
                {
                    if (_phaseC != null)
                    {
                        _phaseC.Amp = 0;
                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                    }
                    if (_phaseA != null)
                    {
                        _phaseA.Amp = 0;
                        _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value - math_90dg).Phase;
                    }
                }
                else
                {
                    if (_phaseC != null)
                    {
                        _phaseC.Amp = 0;
                        _phaseC.Angle = Complex.FromPolarCoordinates(1, _phase.Value - Math.PI).Phase;
                    }
                    if (_phaseA != null)
                    {
                        _phaseA.Amp = 0;
                        _phaseA.Angle = Complex.FromPolarCoordinates(1, _phase.Value - Math.PI).Phase;
                    }
                }
                return;
            }

            if (_phaseC != null)
            {
                _phaseC.SetComplex(cmp != Complex.Zero || _source_type == SourceTypeEnum.Current ? a : Complex.FromPolarCoordinates(_phaseB.Amp / 2, _phaseB.Angle + Math.PI));
            }

            if (_phaseA != null)
            {
                _phaseA.SetComplex(cmp != Complex.Zero || _source_type == SourceTypeEnum.Current ? b : Complex.FromPolarCoordinates(_phaseB.Amp / 2, _phaseB.Angle + Math.PI));
            }
        }

        /// <summary>
        /// Sets N to the vector sum of the present phases A, B and C. Example: 57.735 at 0, −2.0944
        /// and 2.0944 sums to about 0. A alone at 10∠0 gives N = 10∠0. Without an N channel nothing
        /// happens.
        /// </summary>
        private void Calculate_V0_Vector()
        {
            if (_phaseN == null)
                return;
            Complex v0 = Complex.Zero;
            if (_phaseA != null)
                v0 = v0 + Complex.FromPolarCoordinates(_phaseA.Amp, _phaseA.Angle);
            if (_phaseB != null)
                v0 = v0 + Complex.FromPolarCoordinates(_phaseB.Amp, _phaseB.Angle);
            if (_phaseC != null)
                v0 = v0 + Complex.FromPolarCoordinates(_phaseC.Amp, _phaseC.Angle);
            _phaseN.Amp = v0.Magnitude;
            _phaseN.Angle = v0.Phase;
        }
        #endregion Short Circuit

        #region IDispose
        /// <summary>
        /// The base cleanup runs first. The item's own part then runs under the same lock(this) the
        /// channel handlers use for their echo checks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            lock (this)
            {
                if (disposing)
                {
                    if (_magnitude != null)
                        _magnitude.Dispose();
                    if (_phase != null)
                        _phase.Dispose();
                    if (_freq != null)
                        _freq.Dispose();
                    // The fields are set to null after the values are disposed. The DC handlers
                    // and ResetValue test for null and then do nothing.
                    _magnitude = null;
                    _phase = null;
                    _freq = null;
                    if (_phaseA != null)
                    {
                        if (_phaseA is INotifyPropertyChanged)
                        {
                            ((INotifyPropertyChanged)_phaseA).PropertyChanged -= (s, e) => { PhasePropertyChanged(s, e.PropertyName); };
                            ((INotifyPropertyChanged)_phaseA).PropertyChanged -= AnalogItemPhaseA_PropertyChanged;
                        }
                    }
                    if (_phaseB != null)
                    {
                        if (_phaseB is INotifyPropertyChanged)
                        {
                            ((INotifyPropertyChanged)_phaseB).PropertyChanged -= (s, e) => { PhasePropertyChanged(s, e.PropertyName); };
                            ((INotifyPropertyChanged)_phaseB).PropertyChanged -= AnalogItemPhaseB_PropertyChanged;
                        }
                    }
                    if (_phaseC != null)
                    {
                        if (_phaseC is INotifyPropertyChanged)
                        {
                            ((INotifyPropertyChanged)_phaseC).PropertyChanged -= (s, e) => { PhasePropertyChanged(s, e.PropertyName); };
                            ((INotifyPropertyChanged)_phaseC).PropertyChanged -= AnalogItemPhaseC_PropertyChanged;
                        }
                    }
                    if (_phaseN != null)
                    {
                        if (_phaseN is INotifyPropertyChanged)
                        {
                            ((INotifyPropertyChanged)_phaseN).PropertyChanged -= (s, e) => { PhasePropertyChanged(s, e.PropertyName); };
                            ((INotifyPropertyChanged)_phaseN).PropertyChanged -= AnalogItemPhaseN_PropertyChanged;
                        }
                    }

                    if (_phaseDC != null)
                    {
                        if (_phaseDC is INotifyPropertyChanged)
                        {
                            ((INotifyPropertyChanged)_phaseDC).PropertyChanged -= (s, e) => { PhasePropertyChanged(s, e.PropertyName); };
                            ((INotifyPropertyChanged)_phaseDC).PropertyChanged -= AnalogItemPhaseDC_PropertyChanged;
                        }
                    }

                    // Removes the limit handler from the AnalogInfo of A, B, C and N, found again
                    // by name through GetPropValue.
                    IAnalogChanel[] chanels = new IAnalogChanel[] { _phaseA, _phaseB, _phaseC, _phaseN };
                    foreach (IAnalogChanel chanel in chanels)
                    {
                        if (chanel != null)
                        {
                            IAnalogInfo info = (IAnalogInfo)GetPropValue(chanel, "AnalogInfo");
                            if (info != null && info is INotifyPropertyChanged)
                            {
                                ((INotifyPropertyChanged)info).PropertyChanged -= PhaseItemMinMax_PropertyChanged;
                            }
                        }
                    }
                    // Dropping the phase references turns most later events into early returns
                    // through the null checks in the handlers.
                    _phaseA = null;
                    _phaseB = null;
                    _phaseC = null;
                    _phaseN = null;
                }
            }
        }
        #endregion IDispose

        #region Public

        /// <summary>
        /// Puts the item back to a default set of values according to the short-circuit mode. It
        /// assigns Value rather than LocalValue, so each change goes through the usual change
        /// handlers and out to the channels.
        /// </summary>
        internal void ResetValue()
        {
            // After Dispose these properties return null, and the reset does nothing.
            if (Magnitude == null || Phase == null || Freq == null)
                return;
            switch (_short_circuit)
            {
                // In AN the faulted phase A and N go to zero. For a voltage source the healthy B
                // and C go to 57.735, and for a current source to zero. B and C also get fixed
                // angles.
                case ShortCircuitEnum.AN:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseA:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseB:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                // A fixed literal angle, used for phase B in every mode that sets
                                // B's angle. Phase C gets math_120dg.
                                Phase.Value = -2.0943951023931953;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseC:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Phase.Value = math_120dg;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In BN, B is the zeroed phase, while A and C take the healthy value for voltage
                // sources.
                case ShortCircuitEnum.BN:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseA:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseB:
                                Magnitude.Value = 0;
                                Phase.Value = -2.0943951023931953;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseC:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Phase.Value = math_120dg;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In CN, C is zeroed, while A and B take the healthy value for voltage sources.
                case ShortCircuitEnum.CN:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseA:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseB:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Phase.Value = -2.0943951023931953;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseC:
                                Magnitude.Value = 0;
                                Phase.Value = math_120dg;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In AB the C item's magnitude is reset but its angle is kept. The LineAB and N
                // items are cleared to zero magnitude and angle.
                case ShortCircuitEnum.AB:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseC:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.LineAB:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In BC the A item keeps its angle, and the LineBC and N items are cleared.
                case ShortCircuitEnum.BC:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseA:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.LineBC:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In CA the B item keeps its angle, and the LineCA and N items are cleared.
                case ShortCircuitEnum.CA:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseB:
                                Magnitude.Value = _source_type == SourceTypeEnum.Current ? 0 : math_100_sqrt3;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.LineCA:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In ABC every phase item and the ABC item go to magnitude zero. Single phases
                // keep their reference angles.
                case ShortCircuitEnum.ABC:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.PahseA:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseB:
                                Magnitude.Value = 0;
                                Phase.Value = -2.0943951023931953;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.PahseC:
                                Magnitude.Value = 0;
                                Phase.Value = math_120dg;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.Pahse0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                            case VirtualTypeEnum.ABC:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // In Symmetrical only the three sequence items are cleared. Other virtual types in
                // that mode are left unchanged.
                case ShortCircuitEnum.Symmetrical:
                    {
                        switch (_virtualType)
                        {
                            case VirtualTypeEnum.Symmetrical1:
                            case VirtualTypeEnum.Symmetrical2:
                            case VirtualTypeEnum.Symmetrical0:
                                Magnitude.Value = 0;
                                Phase.Value = 0;
                                Freq.Value = GlobalConstants.Freq;
                                break;
                        }
                    }
                    break;
                // With no short-circuit mode every item is cleared and its frequency reset.
                default:
                    {
                        Magnitude.Value = 0;
                        Phase.Value = 0;
                        Freq.Value = GlobalConstants.Freq;
                    }
                    break;
            }
            // Runs after the switch, so a DC item ends with magnitude and phase 0 whatever branch
            // ran before. Its frequency is the one that branch set, if any.
            if (_virtualType == VirtualTypeEnum.PhaseDC)
            {
                Magnitude.Value = 0;
                Phase.Value = 0;
            }
        }
        #endregion Public

        #region ModelView
        /// <summary>
        /// A value inside an AnalogItem. It records whether a change came from inside (a channel
        /// pull or a queued task) or from outside, and it sends every change of Value or
        /// CalculateValue to the parent's matching handler.
        /// </summary>
        public class AnalogData : VirtualAnalogData
        {
            #region Field
            /// <summary>
            /// The owning item. Dispose sets it to null, and each override then stops before
            /// calling into the parent.
            /// </summary>
            private AnalogItem _parent;
            /// <summary>
            /// True while a change is being applied on the item's own behalf. OnValueChanged copies
            /// it into e.IsLocal, so handlers can tell internal updates apart from edits made by a
            /// user.
            /// </summary>
            private bool _local;
            #endregion Field

            #region Property
            internal bool IsLocal { get { return _local; } }

            public AnalogItem Parent { get { return _parent; } }

            #endregion Property
            #region ctor
            /// <summary>
            /// The parent is stored before anything else in this class runs. The initial NaN
            /// assignment is ignored by the overridden setter.
            /// </summary>
            public AnalogData(AnalogItem parent)
                : base(null)
            {
                _parent = parent;
                Value = double.NaN;
            }
            #endregion ctor

            #region Public
            /// <summary>
            /// Write-only setter for internal updates. NaN and values within epsilon of the current
            /// one are ignored, which ends echo loops. Otherwise the base value is set with _local
            /// true, so change events see a local change.
            /// </summary>
            public double LocalValue
            {
                set
                {
                    // Example: with Value 50, a LocalValue of 50 plus a difference smaller than
                    // GlobalConstants.epsilon does nothing, while 51 is applied.
                    if (double.IsNaN(value) || Math.Abs(Value - value) < GlobalConstants.epsilon)
                        return;
                    _local = true;
                    base.Value = value;
                    _local = false;
                }
            }

            /// <summary>
            /// Plain auto-property. Nothing in this class reads or writes it.
            /// </summary>
            [NoMagic]
            public double SavedValue { get; set; }

            /// <summary>
            /// Public setter used by the editor, by ResetValue and by the handlers. NaN is ignored.
            /// A set made on a task thread is marked local for its duration, so writes from queued
            /// UserTasks count as internal.
            /// </summary>
            public override double Value
            {
                get
                {
                    return base.Value;
                }
                set
                {
                    if (double.IsNaN(value))
                        return;
                    // The previous flag is saved and restored afterwards, so a local write inside
                    // a LocalValue call is not turned off early by this nested set.
                    bool local = _local;
                    // thread_pool.IsTaskThread decides whether the current thread counts as a task
                    // thread. Writes from other threads keep the flag as it was.
                    if (thread_pool.IsTaskThread)
                    {
                        _local = true;
                    }
                    base.Value = value;
                    // Raise is called after every accepted set, including one that did not change
                    // the base value.
                    Raise();
                    if (thread_pool.IsTaskThread)
                    {
                        _local = local;
                    }
                }
            }

            /// <summary>
            /// Same local marking as Value, for CalculateValue. NaN is ignored here as well.
            /// </summary>
            public override double CalculateValue
            {
                get
                {
                    return base.CalculateValue;
                }
                set
                {
                    if (double.IsNaN(value))
                        return;
                    bool local = _local;
                    if (thread_pool.IsTaskThread)
                    {
                        _local = true;
                    }
                    base.CalculateValue = value;
                    Raise();
                    if (thread_pool.IsTaskThread)
                    {
                        _local = local;
                    }
                }
            }
            #endregion Public

            #region Override
            /// <summary>
            /// The base runs first. The sender is then matched by reference against the parent's
            /// three values, so a Magnitude change reaches OnMagnitudeValueChanging and can be
            /// cancelled there.
            /// </summary>
            protected override void OnValueChanging(QuaneDor.Info.ViewModel.AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnValueChanging(sender, e);
                if (_parent == null)
                    return;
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
            }
            /// <summary>
            /// IsLocal is stamped on the event before routing, so the parent's Changed handlers get
            /// the origin of the change together with the new value.
            /// </summary>
            protected override void OnValueChanged(QuaneDor.Info.ViewModel.AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnValueChanged(sender, e);
                if (_parent == null)
                    return;
                e.IsLocal = _local;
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
            }

            /// <summary>
            /// A change of CalculateValue is routed to the parent's Changing handlers, so a
            /// calculated value also goes through the Symmetrical limit check that can set
            /// e.Cancel.
            /// </summary>
            protected override void OnCalculateValueChanged(QuaneDor.Info.ViewModel.AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnCalculateValueChanged(sender, e);
                if (_parent == null)
                    return;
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
            }
            /// <summary>
            /// Adds nothing beyond the base. A calculated value reaches the parent only after it
            /// has changed.
            /// </summary>
            protected override void OnCalculateValueChanging(QuaneDor.Info.ViewModel.AnalogData sender, AnalogDataEventArgs e)
            {
                base.OnCalculateValueChanging(sender, e);
            }

            /// <summary>
            /// Only the back-reference is dropped. After that the overrides above return before
            /// reaching the parent.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _parent = null;
                }
            }
            #endregion Override
        }
        #endregion ModelView
    }
}
