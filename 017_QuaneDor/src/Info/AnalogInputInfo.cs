/*
 * An analog input channel built on AnalogInfo. It creates its magnitude, phase and frequency data
 * on first read, keeps a Time value whose notification is guarded by epsilon, and hides DC ranges
 * from its range list. When the frequency moves to or away from near zero, it reloads min/max from
 * the selected range and re-announces the magnitude data, remembering the last mode so the work
 * runs once per switch. Range selection is pushed up to a plain virtual parent and pulled from the
 * first child when children are added or removed. XDeserialize reuses an existing retom channel
 * matched by RETOM guid and Index, or creates a fresh one.
 */
using System;
using System.Linq;
using System.Xml;
using RetBase.Tools;
using System.Collections.Generic;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using QuaneDor.Info.Model;
using RetBase.NotifyPropertyChanged;
using System.Collections.Specialized;
using RetBase.Tools.Extensions;

namespace QuaneDor.Info
{
    public class AnalogInputInfo : AnalogInfo
    {
        /// <summary>
        /// Starts disabled by setting the field directly rather than through the IsEnabled
        /// property, as the virtual-channel constructor below also does.
        /// </summary>
        public AnalogInputInfo()
            :base()
        {
            m_bIsEnabled = false;
        }
        protected AnalogInputInfo(bool isVirtual)
            :base(null, isVirtual)
        {
            m_bIsEnabled = false;
        }
        public AnalogInputInfo(Retom retom, IList<AnalogRange> rangeList, AnalogChanelIDEnum chanelDefaultType)
            : base(null, retom, rangeList, chanelDefaultType)
        {
            IsEnabled = false;
        }
        /// <summary>
        /// The parent is tried both as IInfo and as Retom through 'as', so each base argument is
        /// null unless the parent is that type; without a model the base gets an empty range list.
        /// </summary>
        public AnalogInputInfo(object parent = null, AnalogInfoModel model = null, AnalogChanelIDEnum type = AnalogChanelIDEnum.A)
            : base(parent as IInfo, parent as Retom, model != null ? model.RangeList : new List<AnalogRange>(), type)
        {
            IsEnabled = false;
        }

        /// <summary>
        /// магнитуда (ViewModel)
        /// </summary>
        public override IAnalogData Magnitude
        {
            get
            {
                // The data object is created here, on first read, bound to this channel, before
                // the base getter is asked for it; Phase and Freq follow the same pattern.
                if (m_pMagnitudeData == null)
                {
                    m_pMagnitudeData = new AnalogData(this);
                }
                return base.Magnitude;
            }
        }
        /// <summary>
        /// фаза (ViewModel)
        /// </summary>
        public override IAnalogData Phase
        {
            get
            {
                if (m_pPhaseData == null)
                {
                    m_pPhaseData = new AnalogData(this);
                }
                return base.Phase;
            }
        }
        /// <summary>
        /// частота (ViewModel)
        /// </summary>
        public override IAnalogData Freq
        {
            get
            {
                if (m_pFreqData == null)
                {
                    m_pFreqData = new AnalogData(this);
                }
                return base.Freq;
            }
        }

        /// <summary>
        /// время
        /// </summary>
        double _time = 0.5;
        [NoMagic]
        public double Time
        {
            get { return _time; }
            set
            {
                // Differences below GlobalConstants.epsilon count as no change, so writing 0.5
                // over 0.5 (or over 0.5 plus rounding noise) returns before notifying.
                if (Math.Abs(_time - value) < GlobalConstants.epsilon)
                {
                    return;
                }
                _time = value;
                Raise();
            }
        }
        /// <summary>
        /// A direct cast, so reading Parent throws InvalidCastException if the base parent is not a
        /// VirtualAnalogInputInfo.
        /// </summary>
        public new VirtualAnalogInputInfo Parent
        {
            get { return (VirtualAnalogInputInfo)base.Parent; }
        }
        /// <summary>
        /// получение каналов содержащих указанный ретом
        /// </summary>
        /// <param name="retom">указанный ретом</param>
        /// <returns>каналы содержащих указанный ретом</returns>
        public IEnumerable<AnalogInputInfo> GetChanelsContainsRetom(Retom retom)
        {
            return GetChanelsContainsRetom<AnalogInputInfo>(retom);
        }
        /// <summary>
        /// получение каналов содержащих любой из указанных ретомов
        /// </summary>
        /// <param name="retoms">указанныe ретомы</param>
        /// <returns>каналы содержащие любые из указанных ретомов</returns>
        public IEnumerable<AnalogInputInfo> GetChanelsContainsAnyRetoms(IEnumerable<Retom> retoms)
        {
            return GetChanelsContainsAnyRetoms<AnalogInputInfo>(retoms);
        }
        /// <summary>
        /// получение каналов содержащих все указанные ретомы
        /// </summary>
        /// <param name="retoms">указанныe ретомы</param>
        /// <returns>каналы содержащие все указанные ретомы</returns>
        public IEnumerable<AnalogInputInfo> GetChanelsContainsAllRetoms(IEnumerable<Retom> retoms)
        {
            return GetChanelsContainsAllRetoms<AnalogInputInfo>(retoms);
        }
        public new IList<AnalogRange> RangeList
        {
            get
            {
                // Builds a new filtered list on each read, so edits to the result do not reach the
                // base list; a null base list gives null. For ranges [AC, DC, AC] the result holds
                // only the two AC entries.
                return (base.RangeList ?? null)==null?null:base.RangeList.Where(x => !x.IsDC).ToList();
            }
        }
        [NoMagic]
        public override AnalogRange SelectedRange
        {
            get
            {
                return base.SelectedRange;
            }
            set
            {
                base.SelectedRange = value;
                // The selection is copied up only to a plain virtual parent; Global and Group
                // parents keep their own selection.
                if (Parent != null && Parent.VirtualType != VirtualTypeEnum.Global && Parent.VirtualType != VirtualTypeEnum.Group)
                {
                    Parent.SelectedRange = value;
                }
            }
        }

        public override bool IsValidateValue
        {
            get { return false; }
        }

        /// <summary>
        /// Null until the first frequency change is handled, then true when near-zero frequency
        /// (DC) was last applied and false for AC.
        /// </summary>
        bool? _isDC = null;
        internal override void FreqValueChanged(AnalogInfo chanel)
        {
            base.FreqValueChanged(chanel);
            // A frequency within epsilon of zero is treated as DC.
            if (Math.Abs(chanel.Freq.Value) < GlobalConstants.epsilon)
            {
                // Runs when the range is not DC, the last mode was not DC, or no mode is known
                // yet. First call at 0 Hz: _isDC is null, so min/max reload and _isDC becomes
                // true; a second 0 Hz call with a DC range is skipped.
                if (SelectedRange != null && (!SelectedRange.IsDC || !_isDC.GetValueOrDefault() || !_isDC.HasValue))
                {
                    SetMinMaxFromRange();
                    _isDC = true;
                    ((AnalogData)Magnitude).RaisePropertyChanged("Min");
                    ((AnalogData)Magnitude).RaisePropertyChanged("Max");
                    ((AnalogData)Magnitude).RaisePropertyChanged("Value");
                }
            }
            else
            {
                // The mirror case: runs when the range is DC, the last mode was DC, or no mode is
                // known, so switching from 0 Hz to 50 Hz reloads min/max once and sets _isDC to
                // false.
                if (SelectedRange != null && (SelectedRange.IsDC || _isDC.GetValueOrDefault() || !_isDC.HasValue))
                {
                    SetMinMaxFromRange();
                    _isDC = false;
                    ((AnalogData)Magnitude).RaisePropertyChanged("Min");
                    ((AnalogData)Magnitude).RaisePropertyChanged("Max");
                    ((AnalogData)Magnitude).RaisePropertyChanged("Value");
                }
            }
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only plain virtual containers follow their first child's range; setting
                    // SelectedRange here also passes through the setter above, which may push it
                    // on to this container's own parent.
                    if (Count > 0 && VirtualType != VirtualTypeEnum.Global && VirtualType != VirtualTypeEnum.Group)
                    {
                        SelectedRange = this[0].SelectedRange;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (Count > 0 && VirtualType != VirtualTypeEnum.Global && VirtualType != VirtualTypeEnum.Group)
                    {
                        SelectedRange = this[0].SelectedRange;
                    }
                    else
                    {
                        // With no children left, or for Global and Group containers, the selection
                        // is cleared on removal.
                        SelectedRange = null;
                    }
                    break;
                default: break;
            }
        }
        /// <summary>
        /// The sender may be an IInfo, an AnalogInfo (whose RetomInfo is used) or a Retom; the
        /// attributes are read without moving the reader.
        /// </summary>
        public static new AnalogInputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            IInfo retomInfo=null;
            if (sender is IInfo)
            {
                retomInfo = (IInfo)sender;
            }
            else if (sender is AnalogInfo)
            {
                retomInfo = ((AnalogInfo)sender).RetomInfo;
            }
            if (reader.NodeType == XmlNodeType.Element)
            {
                string retom_guid_str=reader["RETOM"];
                string index_str=reader["Index"];
                if (!string.IsNullOrEmpty(index_str))
                {
                    int index = -1;
                    if (int.TryParse(index_str, out index))
                    {
                        Retom retom=null;
                        // A retom is used only when the guid matches exactly one working retom;
                        // any exception while searching is swallowed and leaves retom null.
                        // Without a RETOM attribute or retom info, a Retom sender is used
                        // directly.
                        if (!string.IsNullOrEmpty(retom_guid_str) && retomInfo!=null)
                        {
                            Guid retom_guid = Guid.Empty;
                            if (Guid.TryParse(retom_guid_str, out retom_guid))
                            {
                                try
                                {
                                    var ret = retomInfo.WorkingRetoms.Where(p => p.GUID == retom_guid);
                                    if (ret.Count() == 1)
                                    {
                                        retom = ret.First();
                                    }
                                }
                                catch { }
                            }
                        }
                        else if (sender is Retom)
                        {
                            retom = sender as Retom;
                        }
                        if (retom != null)
                        {
                            AnalogInputInfo out_chanel = null;
                            var out_chanels = retom.RetomAnalogInputChanels.Where(p => p.Index == index);
                            // Reuse needs exactly one channel with that Index; it is detached from
                            // its current parent so the caller can attach it elsewhere.
                            if (out_chanels.Count() == 1)
                            {
                                out_chanel = out_chanels.First();
                                out_chanel.RetomInfo = retomInfo;
                                if (out_chanel.Parent != null)
                                {
                                    out_chanel.Parent.Remove(out_chanel);
                                }
                                return out_chanel;
                            }
                        }
                    }
                }
            }
            // Fallback needs a parameterless constructor on the type, and the type must be
            // AnalogInputInfo or derived, or the cast throws.
            AnalogInputInfo _out = (AnalogInputInfo)Activator.CreateInstance(type);
            _out.RetomInfo = retomInfo;
            return _out;
        }
        
        /// <summary>
        /// Two channels match only when the magnitude, phase and frequency data, Name, channel
        /// type, source type, enabled state and sample rate all agree.
        /// </summary>
        public bool Equals(object obj)
        {
            AnalogInputInfo chnl = obj as AnalogInputInfo;
            if (chnl == null)
            {
                return false;
            }
            if (!chnl.Magnitude.Equals(Magnitude))
            {
                return false;
            }
            if (!chnl.Phase.Equals(Phase))
            {
                return false;
            }
            if (!chnl.Freq.Equals(Freq))
            {
                return false;
            }
            if (!chnl.Name.Equals(Name))
            {
                return false;
            }
            if (chnl.ChanelType != ChanelType)
            {
                return false;
            }
            if (chnl.SourceType != SourceType)
            {
                return false;
            }
            if (chnl.IsEnabled != IsEnabled)
            {
                return false;
            }
            if (chnl.SampleRate != SampleRate)
            {
                return false;
            }
            return true;
        }

        internal static int IndexOf<T>(IEnumerable<T> obj, T value)
        {
            return IndexOf(obj, value, null);
        }
        /// <summary>
        /// Returns the zero-based position of the first item the comparer (default when null)
        /// matches, or -1; for [a, b, a] and value a it returns 0. The anonymous pair is a
        /// reference type, so null from FirstOrDefault means no match.
        /// </summary>
        internal static int IndexOf<T>(IEnumerable<T> obj, T value, IEqualityComparer<T> comparer)
        {
            comparer = comparer ?? EqualityComparer<T>.Default;
            var item = obj.Select((a, i) => new { a, i }).FirstOrDefault(x => comparer.Equals(x.a, value));
            if (item != null)
            {
                return item.i;
            }
            return -1;
        }
    }
}
