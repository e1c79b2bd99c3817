/*
 * Represents one analog output channel of a Retom and keeps it in step with a system oscillator,
 * with magnitude, phase and frequency data objects created on first access. Binding to an
 * oscillator is two-way: the channel holds a reference and also registers itself in that
 * oscillator's RetomChanelsList, so every rebind removes it from the old list before adding it to
 * the new one. XML writing stores the auxiliary-DC flag as an attribute and the oscillator as a
 * GUID element. Reading resolves that GUID against the parent Retom's oscillator list.
 * XDeserialize looks for an existing channel of a known Retom by Index and returns it, and builds
 * a new instance only when none is found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using RetBase;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;

namespace QuaneDor.Info
{
    public class AnalogOutputInfo : AnalogInfo
    {
        /// <summary>
        /// Passes the info context and the virtual flag straight to the base class, with no Retom
        /// or ranges.
        /// </summary>
        protected AnalogOutputInfo(IInfo infobase = null, bool isVirtual = false) : base(infobase, isVirtual) { }

        /// <summary>
        /// Channels built for a concrete Retom start disabled, whatever the base constructor set.
        /// </summary>
        public AnalogOutputInfo(Retom retom, IList<AnalogRange> rangeList,
            AnalogChanelIDEnum chanelDefaultType) : base(null, retom, rangeList, chanelDefaultType)
        {
            m_bIsEnabled = false;
        }

        /// <summary>
        /// This parameterless form is what Activator.CreateInstance needs in XDeserialize; it has
        /// no Retom or ranges and defaults to channel A.
        /// </summary>
        public AnalogOutputInfo() : this(null, null, AnalogChanelIDEnum.A) { }

        #region Properties

        private bool _isAuxDCChanel = false;

        [NoMagic]
        public bool IsAuxDCChanel
        {
            get
            {
                return _isAuxDCChanel;
            }
            set
            {
                if (_isAuxDCChanel == value) { return; }
                _isAuxDCChanel = value;
                Raise();
            }
        }

        public override IAnalogData Magnitude
        {
            get
            {
                // Creates the data object on demand, before handing off to the base getter, so a
                // channel that is never given magnitude data still has one tied to itself.
                if (m_pMagnitudeData == null)
                {
                    m_pMagnitudeData = new AnalogData(this);
                }
                return base.Magnitude;
            }
        }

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

        [NoMagic]
        public override SourceTypeEnum SourceType
        {
            get
            {
                return base.SourceType;
            }
            set
            {
                // Raises the change by explicit name after the base setter has stored the value.
                base.SourceType = value;
                RaisePropertyChanged("SourceType");
            }
        }

        [NoMagic]
        public override AnalogChanelIDEnum ChanelType
        {
            get
            {
                return base.ChanelType;
            }
            set
            {
                base.ChanelType = value;

                // A DC channel has no frequency, so switching to DC forces the frequency value to
                // 0; switching away from DC does not restore the old value.
                if (value == AnalogChanelIDEnum.DC && Freq != null)
                {
                    Freq.Value = 0;
                }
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
            }
        }

        private SystemOscillator m_pSystemOscillator = null;

        [NoMagic]
        public virtual SystemOscillator SystemOscillator
        {
            get
            {
                return m_pSystemOscillator;
            }
            set
            {
                // Rebinding the same instance is a no-op, which also avoids adding a duplicate
                // entry to the oscillator's channel list.
                if (ReferenceEquals(m_pSystemOscillator, value))
                    return;
                // A non-null oscillator is accepted only if the parent Retom exists and its
                // SystemOscillatorList contains it; otherwise the assignment is silently ignored.
                // Null is always accepted and detaches the channel.
                if (value != null && ParentRetom == null)
                    return;
                if (value != null && (ParentRetom.SystemOscillatorList == null ||
                                      !ParentRetom.SystemOscillatorList.Contains(value)))
                    return;

                // The old oscillator must drop this channel before the field changes, or it would
                // keep a stale membership.
                if (m_pSystemOscillator != null)
                {
                    m_pSystemOscillator.RetomChanelsList.Remove(this);
                }

                m_pSystemOscillator = value;
                if (m_pSystemOscillator != null)
                {
                    m_pSystemOscillator.RetomChanelsList.Add(this);
                }

                // The channel takes the oscillator's locked frequency unless it is DC; for
                // example, binding to an oscillator with LockedFreq 50 sets Freq.Value to 50.
                // Detaching (null) leaves the frequency as it was.
                if (m_pSystemOscillator != null && ChanelType != AnalogChanelIDEnum.DC)
                {
                    Freq.Value = m_pSystemOscillator.LockedFreq;
                }

                Raise();
            }
        }

        #endregion

        #region Methods

        /// <summary> Получить все каналы, в которых этот ретомом задействован </summary>
        public IEnumerable<AnalogOutputInfo> GetChanelsContainsRetom(Retom retom)
        {
            // The type argument fixes the element type of the result; the search itself is done by
            // the generic base helper, as in the two methods below.
            return GetChanelsContainsRetom<AnalogOutputInfo>(retom);
        }

        /// <summary> Получить все каналы, в которых использовался любой из этих ретомов </summary>
        public IEnumerable<AnalogOutputInfo> GetChanelsContainsAnyRetoms(IEnumerable<Retom> retoms)
        {
            return GetChanelsContainsAnyRetoms<AnalogOutputInfo>(retoms);
        }

        /// <summary> Получить все каналы в которых все эти ретомы использовались </summary>
        public IEnumerable<AnalogOutputInfo> GetChanelsContainsAllRetoms(IEnumerable<Retom> retoms)
        {
            return GetChanelsContainsAllRetoms<AnalogOutputInfo>(retoms);
        }

        #region Parent

        public new VirtualAnalogOutputInfo Parent
        {
            // Explicit cast: a null base parent stays null, but a parent of any other type throws
            // InvalidCastException.
            get { return (VirtualAnalogOutputInfo)base.Parent; }
        }

        #endregion

        #region xml

        public override void WriteXml(XmlWriter writer)
        {
            // XmlWriter takes attributes only while the start tag is still open, so this must come
            // before base.WriteXml, which may write child content.
            writer.WriteAttributeString("IsAuxDCChanel", IsAuxDCChanel.ToString());
            base.WriteXml(writer);

            // The element is always written, and left empty when no oscillator is bound;
            // ParseXmlElement treats the empty form as "no oscillator".
            writer.WriteStartElement("SystemOscillator");
            if (m_pSystemOscillator != null)
            {
                writer.WriteString(m_pSystemOscillator.GUID + "");
            }
            writer.WriteEndElement();
        }

        public override void ReadXml(XmlReader reader)
        {
            // A missing or unparsable attribute leaves the current flag unchanged (false for a new
            // channel).
            bool b = false;
            if (bool.TryParse(reader["IsAuxDCChanel"], out b))
            {
                IsAuxDCChanel = b;
            }

            base.ReadXml(reader);
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            string xml_local_name = reader.LocalName;
            switch (xml_local_name)
            {
                case "SystemOscillator":
                    // An empty element has no content to read; Read moves past it so the caller's
                    // loop does not see it again.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        return;
                    }

                    // Reads the text and moves the reader past the end tag, so the early returns
                    // below leave the reader correctly placed.
                    string guid_str = reader.ReadElementContentAsString();
                    if (string.IsNullOrEmpty(guid_str)) { return; }
                    Guid guid = Guid.Empty;
                    // Text that is not a GUID, or a channel with no parent Retom, leaves the
                    // current binding unchanged.
                    if (!Guid.TryParse(guid_str, out guid)) { return; }

                    if (ParentRetom == null) { return; }

                    // Any exception here, for example from a null oscillator list, is swallowed
                    // and the element counts as consumed.
                    try
                    {
                        IEnumerable<SystemOscillator> matchingOscillators = from p in ParentRetom.SystemOscillatorList where p.GUID == guid select p;
                        // Exactly one match is required; zero or several oscillators with that
                        // GUID leave the binding unchanged.
                        if (matchingOscillators.Count() == 1)
                        {
                            SystemOscillator systemOscillator = matchingOscillators.First();
                            // Rebinds directly instead of going through the SystemOscillator
                            // setter. So the channel list is updated, but LockedFreq is not copied
                            // into Freq and the channel type is not checked.
                            if (m_pSystemOscillator == null || m_pSystemOscillator.GUID != systemOscillator.GUID)
                            {
                                if (m_pSystemOscillator != null)
                                {
                                    m_pSystemOscillator.RetomChanelsList.Remove(this);
                                }

                                m_pSystemOscillator = systemOscillator;

                                if (m_pSystemOscillator != null)
                                {
                                    m_pSystemOscillator.RetomChanelsList.Add(this);
                                }

                                if (Parent != null)
                                {
                                    if (Parent != null)
                                    {
                                        // A parent that unites its channels (Union other than
                                        // None) takes the same oscillator, so the group stays on
                                        // one source.
                                        if (Parent.Union != AnalogDataUnionEnum.None)
                                        {
                                            Parent.SystemOscillator = m_pSystemOscillator;
                                        }
                                    }
                                }

                                RaisePropertyChanged("SystemOscillator");
                            }
                        }
                    }
                    catch { }

                    break;
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }

        public new static AnalogOutputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            // An IInfo sender is used directly. An AnalogInfo sender gives its RetomInfo. Any
            // other sender leaves the context null.
            IInfo infobase = null;

            if (sender is IInfo)
                infobase = (IInfo)sender;
            else if (sender is AnalogInfo)
                infobase = ((AnalogInfo)sender).RetomInfo;

            #region Если кореляционный чанел

            if (reader.NodeType == XmlNodeType.Element)
            {
                string retomGUID = reader["RETOM"];
                string indexStr = reader["Index"];
                // The existing-channel path runs only when the element has an integer Index
                // attribute; otherwise control goes straight to the general case.
                if (!string.IsNullOrEmpty(indexStr))
                {
                    int index = -1;
                    if (int.TryParse(indexStr, out index))
                    {
                        Retom retom = null;

                        // A RETOM GUID is used only when there is also an info context to search
                        // WorkingRetoms in. With no GUID, or no context, a Retom sender is used
                        // instead. A GUID that fails to parse gives no Retom and no fallback.
                        if (!string.IsNullOrEmpty(retomGUID) && infobase != null)
                        {
                            Guid retom_guid = Guid.Empty;
                            if (Guid.TryParse(retomGUID, out retom_guid))
                            {
                                try
                                {
                                    IEnumerable<Retom> matchingRetoms = from p in infobase.WorkingRetoms where p.GUID == retom_guid select p;
                                    if (matchingRetoms.Count() == 1)
                                    {
                                        retom = matchingRetoms.First();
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
                            try
                            {
                                // Поиск канала
                                AnalogOutputInfo el = null;

                                // An auxiliary-DC sender searches the Retom's aux DC channels; any
                                // other sender searches its analog output channels. For example,
                                // Index="3" with two channels at index 3 gives a count of 2, so
                                // nothing is found and a new instance is created below.
                                if (sender is AnalogOutputInfo && ((AnalogOutputInfo)sender).IsAuxDCChanel)
                                {
                                    IEnumerable<AnalogOutputInfo> ie = from p in retom.RetomAuxDCChanels where p.Index == index select p;
                                    if (ie.Count() == 1)
                                    {
                                        el = ie.First();
                                    }
                                }
                                else
                                {
                                    IEnumerable<AnalogOutputInfo> ie = from p in retom.RetomAnalogOutputChanels where p.Index == index select p;
                                    if (ie.Count() == 1)
                                    {
                                        el = ie.First();
                                    }
                                }

                                if (el != null)
                                {
                                    // The found channel is reused as is: it gets the current info
                                    // context and is detached from any previous parent, so the
                                    // caller can attach it again. A failure while detaching is
                                    // logged, and the channel is still returned.
                                    el.RetomInfo = infobase;

                                    try
                                    {
                                        if (el.Parent != null)
                                        {
                                            if (el.Parent != null)
                                            {
                                                el.Parent.Remove(el);
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        Logging.LogWriteException<AnalogOutputInfo>(exception);
                                    }

                                    return el;
                                }
                            }
                            catch (Exception exception)
                            {
                                Logging.LogWriteException<AnalogOutputInfo>(exception);
                            }
                        }
                    }
                }
            }

            #endregion

            #region Общий случай

            // type must have a public parameterless constructor and be AnalogOutputInfo or derived
            // from it; otherwise CreateInstance or the cast throws.
            AnalogOutputInfo analogChanel = (AnalogOutputInfo)Activator.CreateInstance(type);
            analogChanel.RetomInfo = infobase;
            return analogChanel;

            #endregion
        }

        #endregion

        #region Joke

        /// <summary>
        /// NoInlining keeps this override a distinct call frame instead of being folded into its
        /// callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName = "")
        {
            base.RaisePropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise() { }

        #endregion

        #region Equals

        /// <summary>
        /// A null argument, or one that is not an AnalogOutputInfo, gives false. Otherwise the data
        /// objects, name, channel and source types, enabled state and sample rate must all match.
        /// The oscillator and the auxiliary-DC flag are not compared.
        /// </summary>
        public bool Equals(object obj)
        {
            AnalogOutputInfo that = obj as AnalogOutputInfo;
            if (that == null)
                return false;

            if (!that.Magnitude.Equals(Magnitude))
                return false;
            if (!that.Phase.Equals(Phase))
                return false;
            if (!that.Freq.Equals(Freq))
                return false;

            if (!that.Name.Equals(Name))
                return false;

            if (that.ChanelType != ChanelType)
                return false;
            if (that.SourceType != SourceType)
                return false;
            if (that.IsEnabled != IsEnabled)
                return false;
            if (that.SampleRate != SampleRate)
                return false;

            return true;
        }

        #endregion

        #endregion
    }
}
