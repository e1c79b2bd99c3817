/*
 * Holds a set of COMTRADE-driven output channels together with the shared list of file settings
 * they index into. Default channels come from the enabled virtual digital outputs of the device
 * info. Loaded channels come from the "Output" children of a "Binary/Outputs" element. Assigning
 * Files pushes the same list into every channel so each resolves its active file. For a run,
 * GetOutContactCondition has each active channel compute its switching times. It collects the
 * channels that succeed into a Comtrade-type output contact condition, which GetRetomXElement
 * serializes for a given device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;

using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    public class ComtradeBinaryValues
    {
    #region Private Fields
        
        private List<ComtradeFileSettings> _files;

    #endregion Private Fields

    #region Constructors

        public ComtradeBinaryValues()
        {
            SetDefaultValues(Info.GetInfo());
        }

        public ComtradeBinaryValues(Info retom)
        {
            SetDefaultValues(retom);
        }

        /// <summary>
        /// Files is assigned while Channels is still null, so the setter pushes nothing; each
        /// copied channel keeps the Files reference of the channel it copies.
        /// </summary>
        public ComtradeBinaryValues(ComtradeBinaryValues val)
        {
            Retom = val.Retom;
            Files = val.Files;
            Channels = new List<ComtradeBinaryChannel>(val.Channels.Select(ch => new ComtradeBinaryChannel(ch)));
        }

        /// <summary>
        /// Files is not set here, so channels built while loading resolve against null until Files
        /// is assigned.
        /// </summary>
        public ComtradeBinaryValues(XElement el, Info retom)
        {
            LoadFromXElement(el, retom);
        }
    #endregion Constructors

    #region Public Properties

        public Info Retom { get; set; }

        public List<ComtradeFileSettings> Files
        {
            get
            {
                return _files;
            }

            set
            {
                // The same list is pushed to every channel so their FileIndex values resolve
                // against it. Each channel's ActiveFile is resolved again from it.
                _files = value;

                if (Channels == null) return;

                foreach (ComtradeBinaryChannel ch in Channels)
                    ch.Files = _files;
            }
        }

        /// <summary>
        /// False when there are no files, even if some channels have indexes set; otherwise true
        /// when at least one channel is active.
        /// </summary>
        public bool IsExistActiveChannel
        {
            get
            {
                if (Files == null || Files.Count < 1)
                    return false;

                return Channels.Where(ch => ch.IsActive).Count() > 0;
            }
        }

        public List<ComtradeBinaryChannel> Channels { get; set; }

    #endregion Public Properties

    #region Get Xml

        /// <summary>
        /// The "DataType" attribute goes on the inner "Outputs" element, not on the outer "Binary"
        /// wrapper, matching the shape LoadFromXElement reads back.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement el = new ItemsList<ComtradeBinaryChannel>(Channels).GetXElement("Outputs");
                    if (el == null)
                        return null;

                    XElement xEl = new XElement("Binary", el);

                    el.Add(new XAttribute("DataType", ((int)emOutContConditionType.Comtrade).ToString()));

                    return xEl;
                }
                catch (Exception e)
                {
                    Logging.LogWriteException(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns null when no channel is active, or on an exception. Channels whose samples have
        /// fewer than three points are dropped, so the returned condition can hold no contacts at
        /// all.
        /// </summary>
        public OutContactCondition GetOutContactCondition(int conditionIndex, double tMax)
        {
            try
            {
                if (!IsExistActiveChannel)
                    return null;

                OutContactCondition cond = new OutContactCondition(conditionIndex, (int)emOutContConditionType.Comtrade, true);

                foreach (ComtradeBinaryChannel ch in Channels)
                {
                    if (!ch.IsActive)
                        continue;

                    if (ch.InitOutContValues(tMax))
                        cond.AllOutContacts.Add(ch);
                }

                return cond;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return null;
            }
        }

        public XElement GetRetomXElement(Retom retom, int conditionIndex, double tMax)
        {
            OutContactCondition cond = GetOutContactCondition(conditionIndex, tMax);
            if (cond == null)
                return null;

            return cond.GetRetomXElement(retom);
        }
        /// <summary>
        /// Unassigns every channel; setting FileIndex to -1 also clears its ActiveFile.
        /// </summary>
        public void ResetRecordIndexes()
        {
            foreach (ComtradeBinaryChannel ch in Channels)
            {
                ch.FileIndex = -1;
                ch.RecordIndex = -1;
            }
        }

    #endregion Get Xml

    #region Private Functions

        /// <summary>
        /// Keeps only outputs whose IsEnabled is true, skipping both null and false. Any previous
        /// channels are discarded.
        /// </summary>
        public void SetDefaultValues(Info retom)
        {
            Channels = new List<ComtradeBinaryChannel>();

            foreach(DigitalOutputInfo vCh in retom.VirtualDigitalOutputs
                .Where(vCh => vCh.IsEnabled.GetValueOrDefault() && vCh.IsEnabled != null))
                Channels.Add(new ComtradeBinaryChannel(vCh));
        }

        /// <summary>
        /// Existing channels are cleared first, and any exception rebuilds the list from defaults
        /// instead of leaving it partly filled.
        /// </summary>
        private bool LoadChannels(XElement el, Info retom)
        {
            try
            {
                if (Channels == null)
                    Channels = new List<ComtradeBinaryChannel>();

                if (Channels.Count > 0)
                    Channels.Clear();

                // Outputs are sorted by their Index attribute. A missing or non-numeric Index
                // throws, and the catch falls back to default channels. Each channel gets the
                // current Files list; setting Files later resolves its FileIndex again.
                List<XElement> chsEl = el.Elements("Output").OrderBy(el2 => Int32.Parse(el2.Attribute("Index").Value)).ToList();
                if (chsEl == null)
                {
                    SetDefaultValues(retom);
                    return false;
                }

                for (int i = 0; i < chsEl.Count(); i++)
                    Channels.Add(new ComtradeBinaryChannel(chsEl[i], Files));

                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                SetDefaultValues(retom);
                return false;
            }
        }

    #endregion Private Functions

    #region Load from XDocument

        /// <summary>
        /// Retom is stored before any check, so it is set even when loading falls back to defaults.
        /// A wrong root name or a missing "Outputs" child yields default channels and false.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;

                if (el == null || el.Name != "Binary")
                {
                    SetDefaultValues(retom);
                    return false;
                }

                XElement chsEl;

                if ((chsEl = el.Element("Outputs")) == null)
                {
                    SetDefaultValues(retom);
                    return false;
                }
                return LoadChannels(chsEl, retom);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                SetDefaultValues(retom);
                return false;
            }
            
        }

    #endregion Load from XDocument

    #region Functions

        /// <summary>
        /// Builds one point list per channel in Channels order, with flat lines for channels that
        /// can't supply data; null on exception.
        /// </summary>
        public List<List<PointF>> GetSamples(double tMax)
        {
            try
            {
                List<List<PointF>> signal = new List<List<PointF>>();

                foreach(ComtradeBinaryChannel ch in Channels)
                {
                    signal.Add(ch.GetSamples(tMax));
                }

                return signal;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return null;
            }
        }

    #endregion Functions

    #region Overrides

        /// <summary>
        /// Lists are equal when both are null, or when they have the same length and their channels
        /// match position by position, so order matters.
        /// </summary>
        private bool IsEqualsLists(List<ComtradeBinaryChannel> list1, List<ComtradeBinaryChannel> list2)
        {
            try
            {
                if (ReferenceEquals(list1, null) && ReferenceEquals(list2, null))
                    return true;

                if (ReferenceEquals(list1, null) || ReferenceEquals(list2, null))
                    return false;

                if (list1.Count != list2.Count)
                    return false;

                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        /// <summary>
        /// Only the channel lists are compared; Retom and Files are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is ComtradeBinaryValues))
                return false;

            return IsEqualsLists(((ComtradeBinaryValues)obj).Channels, Channels);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ComtradeBinaryValues val1, ComtradeBinaryValues val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                || (ReferenceEquals(val1, val2)))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(ComtradeBinaryValues val1, ComtradeBinaryValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;

            if (ReferenceEquals(val1, null))
                return true;

            return !val1.Equals(val2);
        }

    #endregion Overrides
    }
}
