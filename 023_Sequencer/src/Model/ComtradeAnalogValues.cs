/*
 * Holds the set of COMTRADE analog channels for one device description. There is one channel per
 * enabled virtual analog output of types A, B, C, N, A2 or B2. One file list is shared with every
 * channel, which pass it on to their records. Channels serialize under an "Analog" element
 * wrapping "Outputs". Loading pairs each output, sorted by its Index attribute, with the enabled
 * virtual channel at the same position. Any mismatch or failure rebuilds default channels instead
 * of leaving a partial set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;


namespace Sequencer.Model
{
    public class ComtradeAnalogValues
    {
        #region CTOR

        /// <summary>
        /// Uses the description returned by Info.GetInfo().
        /// </summary>
        public ComtradeAnalogValues()
        {
            SetDefaultValues(Info.GetInfo());
        }

        public ComtradeAnalogValues(Info retom)
        {
            SetDefaultValues(retom);
        }

        /// <summary>
        /// Channels are deep-copied, but Retom and the Files list are shared with the source.
        /// </summary>
        public ComtradeAnalogValues(ComtradeAnalogValues val)
        {
            Retom = val.Retom;
            Files = val.Files;

            Channels = new List<ComtradeAnalogChannel>(val.Channels.Select(ch => new ComtradeAnalogChannel(ch)));
        }

        public ComtradeAnalogValues(XElement el, Info retom)
        {
            LoadFromXElement(el, retom);
        }

        #endregion CTOR

        #region FIELDS and PROPERTIES


        public Info Retom { get; set; }

        List<ComtradeFileSettings> _files;
        /// <summary>
        /// Reassigning pushes the new list into every channel, and from there into every record.
        /// </summary>
        public List<ComtradeFileSettings> Files
        {
            get
            {
                return _files;
            }
            set
            {
                _files = value;

                if (Channels != null)
                {
                    foreach (var ch in Channels)
                        ch.Files = _files;
                }
            }
        }

        /// <summary>
        /// False whenever no files are loaded, even if some records are marked active.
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

        public List<ComtradeAnalogChannel> Channels { get; set; }

        /// <summary>
        /// Builds "Analog" containing the "Outputs" element from ItemsList and tags Outputs with
        /// DataType 4. Failures are logged and give null.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    var elOutputs = new ItemsList<ComtradeAnalogChannel>(Channels).GetXElement("Outputs");
                    var el = new XElement("Analog", elOutputs);
                    if (elOutputs == null)
                        return null;

                    elOutputs.Add(new XAttribute("DataType", 4.ToString()));

                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Collects the device outputs for one device. It returns null for a null device, no
        /// channels, or an exception.
        /// </summary>
        public XElement GetRetomXElement(Retom retom, double timeMax)
        {
            try
            {
                var elItems = new XElement("Outputs");
                if (elItems == null || retom == null || Channels == null || Channels.Count < 1)
                    return null;

                // The virtual channel list comes from the Retom property, while the retom argument
                // only filters it.
                var chs = from vCh in Retom.VirtualAnalogOutputChanels where vCh.IsContainsRetomAndEnabled(retom) select vCh;

                foreach (var vCh in chs)
                {
                    // A channel is matched when its Index equals the virtual channel's position in
                    // that list, and only the first match is used.
                    var chsForAdd = Channels.Where(c => (c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh))).ToList();

                    if (chsForAdd.Count > 0)
                        elItems.Add(chsForAdd.First().GetRetomXElement(retom, vCh, timeMax));
                }

                return elItems;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        #endregion FIELDS AND PROPERTIES

        #region methods

        /// <summary>
        ///     Сброс индексов файлов и записей во всех записях.
        /// </summary>
        public void ResetRecordIndexes()
        {
            foreach (var ch in Channels)
            {
                ch.ResetRecordIndexes();
            }
        }

        public void ResetChannels()
        {
            foreach (var ch in Channels)
            {
                ch.ResetRecords();
            }
        }

        /// <summary>
        /// Unlike the overload taking an Info, this keeps the channel set and only resets each
        /// channel's records.
        /// </summary>
        public void SetDefaultValues()
        {
            ResetChannels();
        }

        /// <summary>
        /// Accepts only enabled outputs of the six listed phase types. Any other type gets no
        /// COMTRADE channel.
        /// </summary>
        private bool IsVirtualChanelEnabled(AnalogOutputInfo ch)
        {
            if (ch.IsEnabled != true)
                return false;

            if (ch.ChanelType != AnalogChanelIDEnum.A2 &&
                ch.ChanelType != AnalogChanelIDEnum.B2 &&
                ch.ChanelType != AnalogChanelIDEnum.A &&
                ch.ChanelType != AnalogChanelIDEnum.B &&
                ch.ChanelType != AnalogChanelIDEnum.C &&
                ch.ChanelType != AnalogChanelIDEnum.N)
                return false;

            return true;
        }

        /// <summary>
        /// Rebuilds the channel list from scratch, taking each channel's Index from
        /// BaseAnalogChannel.ChanelIndex.
        /// </summary>
        public void SetDefaultValues(Info retom)
        {
            Retom = retom;
            Channels = new List<ComtradeAnalogChannel>();

            foreach (var vCh in from vCh in retom.VirtualAnalogOutputChanels  where IsVirtualChanelEnabled(vCh)  select vCh)
            {
                Channels.Add(new ComtradeAnalogChannel(vCh) {Index = BaseAnalogChannel.ChanelIndex(retom, vCh)});
            }
        }

        private bool LoadChannels(XElement el, Info retom)
        {
            try
            {
                if (Channels == null)
                    Channels = new List<ComtradeAnalogChannel>();
                if (Channels.Count > 0)
                    Channels.Clear();

                var chInfos = (from vCh in retom.VirtualAnalogOutputChanels where IsVirtualChanelEnabled(vCh) select vCh).ToList();

                if (el == null || retom == null || chInfos == null || chInfos.Count < 1)
                    return false;

                // Outputs are sorted numerically by their Index attribute. A missing or
                // non-numeric attribute throws, which falls through to the default reset below.
                var data = el.Elements("Output").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value)).ToList();
                // The file must hold exactly one output per enabled virtual channel. For example,
                // 3 outputs against 4 enabled channels discards the file data and rebuilds
                // defaults.
                if (data == null || data.Count != chInfos.Count)
                {
                    SetDefaultValues(retom);
                    return false;
                }

                // Pairing is positional: the i-th sorted output is loaded with the i-th enabled
                // virtual channel and the current file list.
                for (int i = 0; i < data.Count(); i++)
                {
                    Channels.Add(new ComtradeAnalogChannel(data[i], chInfos[i], Files));
                }


                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues(retom);
                return false;
            }
        }

        /// <summary>
        ///     Загрузить данные из XML.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;

                if (el == null || el.Name != "Analog")
                {
                    SetDefaultValues(retom);
                    return false;
                }

                var data = el.Element("Outputs");
                if (data == null)
                {
                    SetDefaultValues(retom);
                    return false;
                }

                return LoadChannels(data, retom);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues(retom);
                return false;
            }
        }


        /// <summary>
        /// Returns one sample list per channel, in Channels order and unscaled. A negative rate
        /// becomes 1000, and any exception yields null rather than a partial list.
        /// </summary>
        public List<List<PointF>> GetSamples(double tMax, double sampleRate = -1)
        {
            try
            {
                if (sampleRate < 0)
                    sampleRate = 1000;

                var bufRes = new List<List<PointF>>();

                foreach (var ch in Channels)
                {
                    bufRes.Add(ch.GetSamples(tMax, sampleRate, 1));
                }

                return bufRes;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        #endregion methods

        #region overrides

        /// <summary>
        /// Compares channels in order using ComtradeAnalogChannel.Equals. Two nulls are equal, and
        /// one null against a list is not.
        /// </summary>
        private bool IsEqualsLists(List<ComtradeAnalogChannel> list1, List<ComtradeAnalogChannel> list2)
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
                    if (list1[i].Equals(list2[i]) == false)
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Only the channel lists are compared; Retom and Files play no part in equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is ComtradeAnalogValues))
                return false;

            return IsEqualsLists((obj as ComtradeAnalogValues).Channels, Channels);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ComtradeAnalogValues val1, ComtradeAnalogValues val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }

        /// <summary>
        /// Mirrors ==. Two nulls are not unequal, a null left operand against a value is unequal,
        /// and otherwise it negates Equals.
        /// </summary>
        public static bool operator !=(ComtradeAnalogValues val1, ComtradeAnalogValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;

            if (ReferenceEquals(val1, null))
                return true;

            return !val1.Equals(val2);
        }
        #endregion overrides
    }
}
