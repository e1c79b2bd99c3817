/*
 * Models a virtual analog output channel that groups other analog output channels and keeps the
 * SystemOscillator of those channels consistent. Collection changes drive most of the state. Each
 * added child gets an oscillator from a neighbor on the same Retom, from a sibling virtual group,
 * or from its Retom's own list, and the distinct oscillators are tracked in SystemOscillatorList.
 * In Group mode the channel composes a display name from the Retom objects of its children. It
 * also recomputes N and N2 children as phasor sums of their siblings when a magnitude changes. XML
 * adds an optional IsCalculated flag to the base format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using QuaneDor.Resources;
using RetBase.NotifyPropertyChanged;


namespace QuaneDor.Info
{
    /// <summary>
    /// Параметры виртуального канала выброда ретома.
    /// </summary>
    public class VirtualAnalogOutputInfo : AnalogOutputInfo, IVirtualGroupChanel, IVirtualAnalogInfo
    {
        #region static methods

        /// <summary>
        /// Провести десерилизацию xml в объект.
        /// </summary>
        /// <param name="reader">
        /// XML читатель.
        /// </param>
        /// <param name="type">
        /// Тип десерилизуемого объекта.
        /// </param>
        /// <param name="sender">
        /// Родительский объект.
        /// </param>
        /// <returns>
        /// Экземпляр объекта.
        /// </returns>
        public static new AnalogOutputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            // Resolves the owning info from the sender: an IInfo is used directly, an AnalogInfo
            // contributes its RetomInfo, and any other sender leaves it null. The reader is not
            // consumed here; only a blank instance is produced.
            IInfo info = null;
            if (sender is IInfo)
                info = sender as IInfo;
            else if (sender is AnalogInfo)
                info = (sender as AnalogInfo).RetomInfo;

            // Activator.CreateInstance needs a public parameterless constructor on type, and the
            // cast throws InvalidCastException unless type derives from AnalogOutputInfo.
            var out_info = (AnalogOutputInfo)Activator.CreateInstance(type);
            out_info.RetomInfo = info;

            return out_info;
        }

        #endregion static methods

        #region properties

        [NoMagic]
        public override IAnalogData Magnitude
        {
            get
            {
                // The VirtualAnalogData is created before the base getter runs, so the base finds
                // the field already set rather than empty.
                if (m_pMagnitudeData == null)
                    m_pMagnitudeData = new QuaneDor.Info.ViewModel.VirtualAnalogData(this);
                return base.Magnitude;
            }
        }

        [NoMagic]
        public override IAnalogData Phase
        {
            get
            {
                // Same lazy setup as Magnitude, applied to the phase field.
                if (m_pPhaseData == null)
                    m_pPhaseData = new QuaneDor.Info.ViewModel.VirtualAnalogData(this);
                return base.Phase;
            }
        }

        [NoMagic]
        public override IAnalogData Freq
        {
            get
            {
                // Same lazy setup as Magnitude, applied to the frequency field.
                if (m_pFreqData == null)
                    m_pFreqData = new QuaneDor.Info.ViewModel.VirtualAnalogData(this);
                return base.Freq;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает тип объединения каналов выходного сигнала.
        /// </summary>
        [NoMagic]
        public override AnalogDataUnionEnum Union
        {
            get
            {
                return base.Union;
            }
            set
            {
                // The base stores the union first, so ChangeMinMax works from the new value.
                base.Union = value;
                this.ChangeMinMax();
            }
        }

        [NoMagic]
        public override VirtualTypeEnum VirtualType
        {
            get
            {
                return base.VirtualType;
            }
            set
            {
                base.VirtualType = value;
                // Global channels skip oscillator syncing entirely. Otherwise the oscillator flows
                // one of two ways: a channel with no oscillator but with children adopts the first
                // child's, while any other channel pushes its own onto every AnalogOutputInfo
                // child.
                if (value != VirtualTypeEnum.Global)
                {
                    // If the first child is not an AnalogOutputInfo, nothing is synced in this
                    // branch. A channel with no children falls through to the loop, which then
                    // runs over an empty list.
                    if (SystemOscillator == null && Count > 0)
                    {
                        var ao = Childs[0] as AnalogOutputInfo;
                        if (ao != null)
                        {
                            SystemOscillator = ao.SystemOscillator;
                            return;
                        }
                    }
                    else
                    {
                        foreach (var child in Childs)
                        {
                            if (child is AnalogOutputInfo)
                                (child as AnalogOutputInfo).SystemOscillator = SystemOscillator;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает или устанавливает значение скорости в дискретах.
        /// </summary>
        [NoMagic]
        public override SystemOscillator SystemOscillator
        {
            get
            {
                return base.SystemOscillator;
            }
            set
            {
                base.SystemOscillator = value;
            }
        }

        /// <summary>
        /// Возвращает список доступных скоростей в дискретах.
        /// </summary>
        [NoMagic]
        public IList<SystemOscillator> SystemOscillatorList
        {
            get
            {
                // Returns the live collection kept by OnCollectionChanged. An entry is added when
                // a child's oscillator is not yet present, removed when the last child of its
                // Retom leaves, and the list is cleared on Reset.
                return _systemOscillator;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает имя канала.
        /// </summary>
        [NoMagic]
        public new string Name
        {
            get
            {
                // Only an unnamed Group composes its name; every other case returns the stored
                // base name.
                if (this.VirtualType == VirtualTypeEnum.Group && String.IsNullOrEmpty(base.Name))
                {
                    var language = LanguageResource.GetResource(null);
                    var retoms = new HashSet<Retom>();
                    var dictionary = new Dictionary<Retom, HashSet<AnalogInfo>>();

                    var format = "";
                    foreach (var data in this)
                    {
                        if (data is AnalogInfo)
                        {
                            // The inner loop stops at the first subchannel without a ParentRetom,
                            // so later subchannels of that child are not counted.
                            foreach (IAnalogInfo item in (data as AnalogInfo))
                            {
                                if (item.ParentRetom == null)
                                    break;

                                retoms.Add(item.ParentRetom);

                                HashSet<AnalogInfo> retom_chanels;
                                if (!dictionary.TryGetValue(item.ParentRetom, out retom_chanels))
                                {
                                    retom_chanels = new HashSet<AnalogInfo>();
                                    dictionary.Add(item.ParentRetom, retom_chanels);
                                }

                                // For this Retom, collects the parent of every virtual output
                                // channel in RetomInfo that holds a subchannel from it. These are
                                // the candidate groups used for numbering below.
                                foreach (AnalogOutputInfo chanel in this.RetomInfo.VirtualAnalogOutputChanels)
                                {
                                    if (chanel.Any<IAnalogInfo>((x) => x.ParentRetom != null && x.ParentRetom.Equals(item.ParentRetom)))
                                    {
                                        retom_chanels.Add(chanel.Parent);
                                    }
                                }
                            }
                        }
                    }

                    // Each Retom adds its name and bracketed serial. When more than one group
                    // shares the Retom, the 1-based position of this group in that set is
                    // appended. Example: groups {A, this, C} give index 1, so the localized group
                    // word plus 2 is appended. If this group is not in the set, the index reaches
                    // the set size and the number is Count + 1.
                    foreach (var item in retoms)
                    {
                        format += LanguageResource.GetNameByType(language, item.Type)
                            + "[" + LanguageResource.GetSerialNumberByType(language, item.Type, item.RetomSN) + "] ";

                        HashSet<AnalogInfo> retom_chanels;
                        if (dictionary.TryGetValue(item, out retom_chanels) && retom_chanels.Count > 1)
                        {
                            var index = 0;
                            foreach (var chanel in retom_chanels)
                            {
                                if (chanel.Equals(this))
                                    break;

                                index++;
                            }

                            format += String.Format("{0} {1}", language.Group, (index + 1).ToString());
                        }
                    }

                    return format;
                }
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Tri-state flag set only from XML in ParseXmlElement; Group recalculation selects
        /// children whose flag is true or null alike.
        /// </summary>
        public bool? IsCalculated
        {
            get 
            {
                return _isCalculated; 
            }
        }

        #endregion

        #region methods

        #region protected methods

        /// <summary>
        /// Событие изменения коллекции каналов виртуального выходного аналогового канала.
        /// </summary>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Min and max are recomputed on every change, before the oscillator bookkeeping and
            // for all virtual types.
            base.OnCollectionChanged(e);
            this.ChangeMinMax();
            if (VirtualType != VirtualTypeEnum.Global)
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (IAnalogInfo newItem in e.NewItems)
                    {
                        var item = newItem as AnalogOutputInfo;
                        if (item != null)
                        {
                            // заберем скорректированную скорость из соседей
                            var neighbors = this.Where<IAnalogInfo>(x => !e.NewItems.Contains(x)
                                && x.ParentRetom != null
                                && x.ParentRetom != null && x.ParentRetom.Equals(item.ParentRetom));
                            // Neighbors are children already present, not part of this batch, on
                            // the same Retom. The first one's oscillator is copied so that
                            // channels of one Retom share it, and the list is left untouched in
                            // this case.
                            if (neighbors.Count() > 0)
                            {
                                item.SystemOscillator = (neighbors.First() as AnalogOutputInfo).SystemOscillator;
                            }
                            else
                            {
                                // With no neighbor, the sibling virtual groups under a non-Global,
                                // non-None parent are searched for the first oscillator in their
                                // lists that the new channel's Retom supports.
                                var virtual_group = Parent;
                                if (virtual_group != null && virtual_group.VirtualType != VirtualTypeEnum.Global && virtual_group.VirtualType != VirtualTypeEnum.None)
                                {
                                    foreach (VirtualAnalogOutputInfo group in virtual_group.Where<IAnalogInfo>(x => !(x == this)).OfType<VirtualAnalogOutputInfo>())
                                    {
                                        if (group != null)
                                        {
                                            var _OSC = group.SystemOscillatorList.Where((x) => item.ParentRetom != null && item.ParentRetom.SystemOscillatorList.Contains(x));
                                            if (_OSC.Count() > 0)
                                            {
                                                item.SystemOscillator = _OSC.First();
                                                break;
                                            }
                                        }
                                    }
                                }
                                // The last fallback is the first entry of the Retom's own
                                // oscillator list. Whatever its source in this branch, the result
                                // is then added to SystemOscillatorList if it is not already
                                // there.
                                if (item.SystemOscillator == null
                                    && item.ParentRetom != null
                                    && item.ParentRetom.SystemOscillatorList != null
                                    && item.ParentRetom.SystemOscillatorList.Count > 0)
                                {
                                    item.SystemOscillator = item.ParentRetom.SystemOscillatorList[0];
                                }


                                if (!_systemOscillator.Contains(item.SystemOscillator))
                                    _systemOscillator.Add(item.SystemOscillator);
                            }
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (IAnalogInfo oldItem in e.OldItems)
                    {
                        var item = oldItem as AnalogOutputInfo;
                        if (item != null)
                        {
                            var neighbors = this.Where<IAnalogInfo>(x => !e.OldItems.Contains(x)
                                && x.ParentRetom != null
                                && x.ParentRetom != null && x.ParentRetom.Equals(item.ParentRetom));
                            // The oscillator leaves the list only when no remaining child comes
                            // from the same Retom, matching how additions share one entry per
                            // Retom.
                            if (neighbors.Count() == 0)
                            {
                                if (_systemOscillator.Contains(item.SystemOscillator))
                                    _systemOscillator.Remove(item.SystemOscillator);
                            }
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Reset carries no old items, so the whole oscillator list is dropped.
                    _systemOscillator.Clear();
                }
            }
            // A parent Group composes its name from its children, so it is notified with an empty
            // name. By the INotifyPropertyChanged convention, an empty name means every property
            // may have changed.
            if (this.Parent != null && this.Parent.VirtualType == VirtualTypeEnum.Group)
            {
                this.Parent.RaisePropertyChanged("");
            }
        }

        private void ChildCollectionChanged()
        {
            if (String.IsNullOrEmpty(base.Name))
                RaisePropertyChanged("Name");
        }

        /// <summary>
        /// Событие изменения значения модуля дочернего канала.
        /// </summary>
        /// <param name="chanel">
        /// Дочерний канал.
        /// </param>
        internal override void MagnitudeValueChanged(QuaneDor.Info.ViewModel.AnalogInfo chanel)
        {
            // Channels that are neither Global nor Group use the base handling; a Global channel
            // ignores magnitude changes.
            if (this.VirtualType != VirtualTypeEnum.Global
                && this.VirtualType != VirtualTypeEnum.Group)
            {
                base.MagnitudeValueChanged(chanel);
                return;
            }

            if (this.VirtualType == VirtualTypeEnum.Group)
            {
                // Candidates are virtual children with IsCalculated true or null. The deferred
                // query is evaluated again by Count and again by the loop.
                var calculated = this.Where(x => (x is VirtualAnalogOutputInfo)
                    && ((x as VirtualAnalogOutputInfo).IsCalculated == true
                        || (x as VirtualAnalogOutputInfo).IsCalculated == null));
                if (calculated.Count() > 0)
                {
                    // Спросим в группе.
                    foreach (var calc in calculated)
                    {
                        switch (calc.ChanelType)
                        {
                            // N and N2 are rebuilt as the phasor sum of same-source children other
                            // than N, N2 and DC, and Complex.FromPolarCoordinates takes the phase
                            // in radians. Example: 1 at 0 and 1 at pi/2 sum to 1 + 1i, giving
                            // magnitude about 1.414 and phase about 0.785. Other channel types are
                            // left unchanged.
                            case AnalogChanelIDEnum.N2:
                            case AnalogChanelIDEnum.N:
                                {
                                    var new_value = Complex.Zero;
                                    foreach (var item in this.Where(x => x.SourceType == calc.SourceType
                                        && x.ChanelType != AnalogChanelIDEnum.N
                                        && x.ChanelType != AnalogChanelIDEnum.N2
                                        && x.ChanelType != AnalogChanelIDEnum.DC))
                                    {
                                        new_value += Complex.FromPolarCoordinates(item.Magnitude.Value, item.Phase.Value);
                                    }
                                    calc.Magnitude.Value = new_value.Magnitude;
                                    calc.Phase.Value = new_value.Phase;

                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Событие изменения значения фазы дочернего канала.
        /// </summary>
        /// <param name="chanel">
        /// Дочерний канал.
        /// </param>
        internal override void PhaseValueChanged(AnalogInfo chanel)
        {
            // Only Global channels swallow phase changes; all others forward them to the base.
            if (this.VirtualType != VirtualTypeEnum.Global)
            {
                base.PhaseValueChanged(chanel);
                return;
            }
        }

        /// <summary>
        /// Событие изменения дочерней частоты.
        /// </summary>
        /// <param name="chanel">
        /// Дочерний канал.
        /// </param>
        internal override void FreqValueChanged(AnalogInfo chanel)
        {
            // Frequency changes follow the same rule and are forwarded unless the channel is
            // Global.
            if (this.VirtualType != VirtualTypeEnum.Global)
            {
                base.FreqValueChanged(chanel);
            }
        }

        #endregion protected methods

        #region ICS methods

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // The IsCalculated element is always written. It stays empty when the flag is null,
            // which ParseXmlElement reads back as null; otherwise XmlConvert writes true or false.
            writer.WriteStartElement("IsCalculated");
            if (IsCalculated != null)
                writer.WriteString(System.Xml.XmlConvert.ToString(IsCalculated.Value));
            writer.WriteEndElement(); 
        }

        public override void ReadXml(XmlReader reader)        
        {
            base.ReadXml(reader);
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch(reader.Name)
            {
                // No oscillator is restored from this element; the reader is only advanced one
                // node.
                case "SystemOscillator":
                    {
                        reader.Read();
                        break;
                    }
                case "IsCalculated":
                    {
                        // A non-empty element is read as an XML boolean and consumed. An empty
                        // element is skipped with Read and yields null. Listeners are notified in
                        // both cases.
                        if (!reader.IsEmptyElement)
                        {
                            _isCalculated = reader.ReadElementContentAsBoolean();
                            RaisePropertyChanged("IsCalculated");
                        }     
                        else
                        {
                            reader.Read();     
                            _isCalculated = null;
                            RaisePropertyChanged("IsCalculated");
                        }
                        break;
                    }
                default:  
                    {
                        base.ParseXmlElement(reader);
                        break;
                    }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName = "")
        {
            // Forwards the name unchanged to the base implementation.
            base.RaisePropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise()
        {
        }

        #endregion ICS methods

        protected override void Dispose(bool disposing)
        {
            // Children are removed from the end one at a time, so each removal raises a Remove
            // change and no elements shift. A child whose exact type is AnalogOutputInfo is only
            // removed; other disposable children are also disposed.
            while (this.Count > 0)
            {
                var child = this.Last();
                this.RemoveAt(this.Count - 1);

                if (child.GetType() != typeof(AnalogOutputInfo) && child is IDisposable)
                {
                    (child as IDisposable).Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion methods

        #region constructor
        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>   
        public VirtualAnalogOutputInfo() : base(null, true) 
        {
            // The enabled state starts as null rather than true or false.
            m_bIsEnabled = null;
        }

        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>   
        /// <param name="infobase">
        /// Инфа о ретоме.
        /// </param>   
        public VirtualAnalogOutputInfo(IInfo infobase = null): base(infobase, true) 
        {
            // The enabled state starts as null, as in the parameterless constructor.
            m_bIsEnabled = null;
        }

        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>   
        /// <param name="childs">
        /// Коллекция дочерних каналов.
        /// </param>   
        /// <param name="infobase">
        /// Инфа о ретоме.
        /// </param>   
        public VirtualAnalogOutputInfo(IInfo infobase, IList<AnalogOutputInfo> childs)
            : base(infobase, true)
        {
            m_bIsEnabled = null;
            // Each Add goes through OnCollectionChanged, so oscillators are assigned child by
            // child as the children arrive, unless VirtualType is Global at that point.
            foreach (AnalogOutputInfo child in childs)
            {
                this.Add(child);
            }
        }
        #endregion constructor

        #region fields
        /// <summary>
        /// Distinct oscillators of the children, exposed through SystemOscillatorList. Because it
        /// is an ObservableCollection, additions and removals raise change events.
        /// </summary>
        private IList<SystemOscillator> _systemOscillator = new ObservableCollection<SystemOscillator>();
        private bool? _isCalculated = null;
        #endregion fields
    }
}
