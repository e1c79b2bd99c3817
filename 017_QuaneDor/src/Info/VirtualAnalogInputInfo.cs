/*
 * Models a virtual analog input that groups other analog channels. Its Magnitude, Phase and Freq
 * are created on first use as ratio-scaling VirtualAnalogData objects. For a Group without a
 * stored name, Name is built from the distinct retoms of the child channels. The range list comes
 * from the first child, and SelectedRange is restored from XML by matching a GUID against that
 * list, with a fallback to the first DC or non-DC range when reading fails.
 */
namespace QuaneDor.Info
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using RetBase.NotifyPropertyChanged;
    using System.Xml;
    using System.Linq;

    using RetBase.Log;
    using QuaneDor.Info.Base;
    using QuaneDor.Info.ViewModel;
    using QuaneDor.Resources;
    using System.Collections.Generic;

    /// <summary>
    /// Характеристики виртуального аналогового входа
    /// </summary>
    public class VirtualAnalogInputInfo : AnalogInputInfo, IVirtualGroupChanel
    {
        /// <summary>
        /// Selected range, kept here instead of being derived from Min and Max.
        /// </summary>
        private QuaneDor.Info.Base.AnalogRange m_pSelectedRande = null;

        /// <summary>
        /// Empty list returned while the group has no children.
        /// </summary>
        private IList<AnalogRange> m_pRangeList = new List<AnalogRange>();

        public VirtualAnalogInputInfo()
            : base(true)
        {
            // Enabled state starts unset (null).
            m_bIsEnabled = null;
        }

        [NoMagic]
        public override IAnalogData Magnitude
        {
            get
            {
                // The base field is filled on first access, so the base getter always returns the
                // virtual type.
                if (base.m_pMagnitudeData == null)
                    base.m_pMagnitudeData = new VirtualAnalogData(this);
                return base.Magnitude;
            }
        }

        [NoMagic]
        public override IAnalogData Phase
        {
            get
            {
                if (base.m_pPhaseData == null)
                    base.m_pPhaseData = new VirtualAnalogData(this);
                return base.Phase;
            }
        }

        [NoMagic]
        public override IAnalogData Freq
        {
            get
            {
                if (base.m_pFreqData == null)
                    base.m_pFreqData = new VirtualAnalogData(this);
                return base.Freq;
            }
        }

        /// <summary>
        /// For a Group with no stored name, a label is generated on each read instead of being
        /// stored.
        /// </summary>
        [NoMagic]
        public string Name
        {
            get
            {
                if (this.VirtualType == VirtualTypeEnum.Group && String.IsNullOrEmpty(base.Name))
                {
                    ILanguageResource lang = LanguageResource.GetResource();
                    // The set holds each retom once, even when several channels share it.
                    HashSet<Retom> retoms = new HashSet<Retom>();
                    String outline = "";
                    foreach (var item in this)
                    {
                        var chanel = item as AnalogInfo;
                        if (chanel != null)
                        {
                            foreach (var itemin in chanel)
                            {
                                // Stops at the first item with no parent retom and skips the rest
                                // of that channel.
                                if (itemin.ParentRetom == null)
                                    break;
                                retoms.Add(itemin.ParentRetom);
                            }
                        }
                    }
                    foreach (Retom retom in retoms)
                    {
                        // Each retom adds "type name[serial] ", so the result ends with a space;
                        // its order follows the set's enumeration.
                        outline += LanguageResource.GetNameByType(lang, retom.Type) + "[" + LanguageResource.GetSerialNumberByType(lang, retom.Type, retom.RetomSN) + "] ";
                    }
                    return outline;
                }
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Возвращает границы диапазонов канала
        /// </summary>
        [NoMagic]
        public IList<AnalogRange> RangeList
        {
            get
            {
                // The group takes the range list of its first child, so it changes when children
                // change.
                if (base.Count > 0)
                {
                    return base[0].RangeList;
                }
                else
                {
                    return m_pRangeList;
                }
            }
        }

        /// <summary>
        /// Текущий диапазон канала
        /// </summary>
        [NoMagic]
        public override QuaneDor.Info.Base.AnalogRange SelectedRange
        {
            get
            {
                return m_pSelectedRande;
            }
            set
            {
                // Setting the same range again raises no notification.
                if (m_pSelectedRande == value)
                    return;

                m_pSelectedRande = value;
                RaisePropertyChanged("SelectedRange");
            }
        }

        /// <summary>
        /// Min and Max of the virtual input are its own and must not be overwritten from the
        /// selected range.
        /// </summary>
        internal override void SetMinMaxFromRange()
        {
            // Nothing to do
            // MinMax определены для виртуального входа
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // RangeList depends on the first child, so any collection change may change it.
            RaisePropertyChanged("RangeList");
        }

        private void ChildCollectionChanged()
        {
            // Notifies only when Name is generated, because a stored name does not depend on the
            // children.
            if (String.IsNullOrEmpty(base.Name))
                RaisePropertyChanged("Name");
        }

        #region Serialization

        /// <summary>
        /// Builds an instance of the given type, which needs a parameterless constructor, and
        /// attaches the IInfo taken from the sender or from the sender channel's RetomInfo; if
        /// neither applies, RetomInfo is null.
        /// </summary>
        public new static AnalogInputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            IInfo info = null;
            if (sender is IInfo)
            {
                info = (IInfo)sender;
            }
            else if (sender is AnalogInfo)
            {
                info = ((AnalogInfo)sender).RetomInfo;
            }
            var ainfo = (AnalogInputInfo)Activator.CreateInstance(type);

            ainfo.RetomInfo = info;
            return ainfo;
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "SelectedRange":
                    // An empty element has no content, so it is only stepped over and the
                    // selection is unchanged.
                    if (reader.IsEmptyElement)
                    {   // <SomeName />
                        reader.Read();
                    }
                    else
                    {
                        String id = null;
                        try
                        {
                            id = reader.ReadElementContentAsString();
                        }
                        catch (Exception handler)
                        {
                            // When the content cannot be read, the first range whose DC flag
                            // matches the channel type is selected instead.
                            handler.LogWriteException();
                            if (this.RangeList != null)
                            {
                                if (this.ChanelType == AnalogChanelIDEnum.DC)
                                {
                                    var inlist = this.RangeList.Where(x => x.IsDC);
                                    if (inlist.Count() > 0)
                                    {
                                        m_pSelectedRande = inlist.First();
                                        this.RaisePropertyChanged("SelectedRange");
                                    }
                                }
                                else
                                {
                                    var inlist = this.RangeList.Where(x => !x.IsDC);
                                    if (inlist.Count() > 0)
                                    {
                                        m_pSelectedRande = inlist.First();
                                        this.RaisePropertyChanged("SelectedRange");
                                    }
                                }
                            }
                            // Returns because the reader position after the failed read is not
                            // handled further here.
                            return;
                        }
                        
                        if (!String.IsNullOrEmpty(id) && this.RangeList != null)
                        {
                            // Guid.Parse throws on text that is not a valid GUID.
                            Guid guid = Guid.Parse(id);
                            if (m_pSelectedRande != null)
                            {
                                // The same range is already selected, so nothing changes and no
                                // notification is raised.
                                if (m_pSelectedRande.GUID.Equals(guid))
                                    return;
                            }

                            var matchingRanges = this.RangeList.Where(p => p.GUID.Equals(guid));
                            // Only a single match selects a range; none or several matches clear
                            // the selection.
                            if (matchingRanges.Count() == 1)
                            {
                                if (m_pSelectedRande == null ||
                                    m_pSelectedRande.GUID != (matchingRanges.First()).GUID)
                                {
                                    m_pSelectedRande = matchingRanges.First();
                                    RaisePropertyChanged("SelectedRange");
                                }
                            }
                            else
                            {
                                m_pSelectedRande = null;
                                RaisePropertyChanged("SelectedRange");
                            }
                        }
                    }
                    break;
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }

        #endregion

        
    }
}
