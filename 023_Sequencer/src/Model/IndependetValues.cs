/*
 * Keeps one independently set amplitude, angle and frequency per analog output. Each channel is
 * built from the device's enabled virtual analog outputs and takes its position in the device list
 * as its Index. The channel list is saved under "Outputs" with DataType Independent. Loading
 * matches the stored Output elements to the enabled outputs by order. GetRetomXElement later finds
 * channels for a device by comparing that Index with the device list. GetSamples and
 * FreqForAllSignals read the channels for plotting and for the common signal period.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using Sequencer.Core;

namespace Sequencer.Model
{
    /// <summary>
    /// Независимые значения аналоговых выходов: у каждого канала своя амплитуда, угол и частота.
    /// Каналы - включённые виртуальные аналоговые выходы прибора в их порядке.
    /// </summary>
    public class IndependetValues
    {
        #region Constructors

        /// <summary>
        /// Uses the device description from Info.GetInfo().
        /// </summary>
        public IndependetValues(bool isSetNullValues = true) : this(Info.GetInfo(), isSetNullValues)
        {
        }

        /// <summary>
        /// With a null device or output list, the object holds an empty channel list. A channel
        /// whose IsEnabled is null counts as disabled.
        /// </summary>
        public IndependetValues(Info retom, bool isSetNullValues = true)
        {
            Retom = retom;
            Channels = new List<AnalogChannel>();
            if (retom == null || retom.VirtualAnalogOutputChanels == null) return;
            foreach (var ch in retom.VirtualAnalogOutputChanels.Where(vCh => vCh.IsEnabled ?? false))
            {
                // Index is the channel's position in the device output list, which
                // GetRetomXElement depends on.
                Channels.Add(new AnalogChannel(ch, isSetNullValues) { Index = BaseAnalogChannel.ChanelIndex(retom, ch) });
            }
        }

        /// <summary>
        /// Каналы передаются без копирования (для расчёта выборок аварии и симметричных
        /// составляющих).
        /// </summary>
        public IndependetValues(Info retom, List<AnalogChannel> channels)
        {
            Retom = retom;
            Channels = channels;
        }

        /// <summary>
        /// Deep copy of the channels. The Retom reference is shared.
        /// </summary>
        public IndependetValues(IndependetValues val)
        {
            Retom = val.Retom;
            Channels = new List<AnalogChannel>(val.Channels.Select(ch => new AnalogChannel(ch)));
        }

        #endregion
        #region Public properties

        public Info Retom { get; set; }
        public List<AnalogChannel> Channels { get; set; }

        /// <summary>
        /// Копии каналов с нулевой амплитудой
        /// </summary>
        public List<AnalogChannel> NullValueChannels
        {
            // Uses the Channels list directly, so it throws if Channels is null.
            get { return Channels.Select(ch => new AnalogChannel(ch) { Amp = 0 }).ToList(); }
        }

        /// <summary>
        /// Копии каналов со значениями по умолчанию
        /// </summary>
        public List<AnalogChannel> DefaultChannels
        {
            get
            {
                var res = new List<AnalogChannel>();
                foreach (var ch in Channels)
                {
                    var tmp = new AnalogChannel(ch);
                    tmp.SetDefaultAmpAngleFreq();
                    res.Add(tmp);
                }
                return res;
            }
        }

        /// <summary>
        /// Общая частота сигналов: НОД частот включённых каналов с ненулевой амплитудой (с
        /// точностью 0.001 Гц); без таких каналов - номинальная частота.
        /// </summary>
        public double FreqForAllSignals
        {
            get
            {
                // Only enabled channels with an amplitude above 1e-8 count. A channel switched off
                // or at zero amplitude does not lower the common frequency.
                var freqs = Channels.Where(ch => ch.IsEnabled && Math.Abs(ch.Amp) > 1e-08)
                                    .Select(ch => Convert.ToInt32(Math.Truncate(ch.Freq * 1000))).ToArray();
                if (freqs.Length < 1) return Constants.cstNominalFreq;
                // Example: 50 and 150 Hz give 50000 and 150000, whose GCD is 50000, so 50 Hz. 50.5
                // and 100 Hz give 50500 and 100000, whose GCD is 500, so 0.5 Hz.
                return Account.GCD(freqs) / 1000d;
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // A null result from the list serializer is passed on and gets no DataType
                    // attribute.
                    var xe = new ItemsList<AnalogChannel>(Channels).GetXElement("Outputs");
                    if (xe == null) return null;
                    // DataType marks the element as an independent-values bank, to tell it apart
                    // from other "Outputs" contents.
                    xe.Add(new XAttribute("DataType", ((int)emBankType.Independent).ToString()));
                    return xe;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// The parameter is the target device. The channel list comes from the Retom property, and
        /// only outputs that belong to that device and are enabled are written.
        /// </summary>
        public XElement GetRetomXElement(Retom retom)
        {
            try
            {
                var xe = new XElement("Outputs");
                if (retom == null || Channels == null || Channels.Count < 1) return null;

                foreach (var vCh in Retom.VirtualAnalogOutputChanels.Where(ch => ch.IsContainsRetomAndEnabled(retom)))
                {
                    // A channel matches when its Index equals the output's position in the full
                    // device list. Outputs with no matching channel are skipped.
                    var tmp = Channels.Where(c => c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                    if (tmp.Count > 0)
                        xe.Add(tmp.First().GetRetomXElementForChannelInfo(retom, vCh));
                }
                return xe;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Replaces the list with default copies. Anyone still holding the old list keeps its old
        /// values.
        /// </summary>
        public void SetDefaultValues()
        {
            Channels = DefaultChannels;
        }

        /// <summary>
        /// Каналы сопоставляются с включёнными выходами прибора по порядку; при несовпадении
        /// количества остаются каналы прибора по умолчанию.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                // A null retom throws on the next line. The catch then builds an empty channel
                // list, because the constructor returns early for a null device.
                Retom = retom;
                var vChs = retom.VirtualAnalogOutputChanels.Where(vCh => vCh.IsEnabled ?? false).ToList();
                if (el == null || el.Name != "Outputs")
                {
                    // Wrong element: falls back to fresh device channels, built with
                    // isSetNullValues false.
                    Channels = new IndependetValues(retom, false).Channels;
                    return false;
                }
                // Output elements are sorted by their Index attribute. A missing or non-integer
                // Index throws, which leads to the fallback in the catch.
                var chs = el.Elements("Output").OrderBy(el2 => Int32.Parse(el2.Attribute("Index").Value)).ToList();
                // If the stored count and the count of enabled outputs differ, nothing is loaded.
                // Matching by position would pair the wrong outputs.
                if (chs.Count != vChs.Count)
                {
                    Channels = new IndependetValues(retom, false).Channels;
                    return false;
                }
                Channels = new List<AnalogChannel>();
                for (int i = 0; i < chs.Count; i++)
                {
                    var ch = new AnalogChannel(chs[i], vChs[i]);
                    // Name and Title always come from the current device output, so stored names
                    // are ignored.
                    ch.Name = ch.Title = vChs[i].Name;
                    Channels.Add(ch);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                Channels = new IndependetValues(retom, false).Channels;
                return false;
            }
        }

        public List<List<PointF>> GetSamples(double tMax, double tOffset = 0, double sampleRate = -1)
        {
            try
            {
                // One point list per channel, in Channels order. An exception from any channel
                // yields null for the whole result.
                return Channels.Select(ch => ch.GetSamples(tMax, tOffset, sampleRate)).ToList();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        #endregion
        #region Operators

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is IndependetValues)) return false;
            var list = ((IndependetValues)obj).Channels;
            // When either list is null, the two are equal only if both are null.
            if (ReferenceEquals(list, null) || ReferenceEquals(Channels, null)) return ReferenceEquals(list, Channels);
            if (list.Count != Channels.Count) return false;
            // Order-sensitive pairwise comparison. Retom is not compared.
            for (int i = 0; i < list.Count; i++)
                if (!list[i].Equals(Channels[i])) return false;
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(IndependetValues val1, IndependetValues val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }
        public static bool operator !=(IndependetValues val1, IndependetValues val2)
        {
            return !(val1 == val2);
        }

        #endregion
    }
}
