/*
 * Keeps one harmonic channel per enabled virtual analog output of phase type A, B or C, and moves
 * that set between memory, XML and sampled points. The constructor builds channels from the output
 * info. LoadFromXElement matches saved "Output" elements to the same enabled outputs by position.
 * GetXElement writes them back under an "Outputs" element. GetRetomXElement and GetSamples hand
 * each channel its own device XML or point generation. FreqForAllSignals reduces the frequencies
 * of all active harmonics to a single value. Equality compares the time-binding flag and the
 * channel lists in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using Sequencer.Core;

namespace Sequencer.Model
{
    public class HarmonicValues
    {
        #region Constructors

        /// <summary>
        /// Builds the channel set from the object returned by Info.GetInfo().
        /// </summary>
        public HarmonicValues() : this(Info.GetInfo())
        {
        }

        /// <summary>
        /// Deep copy of the channels, each through the HarmonicsChannel copy constructor, while the
        /// Retom reference is shared with the source.
        /// </summary>
        public HarmonicValues(HarmonicValues val)
        {
            Retom = val.Retom;
            IsTimeBindingToBankTime = val.IsTimeBindingToBankTime;

            Channels = new List<HarmonicsChannel>(val.Channels.Select(ch => new HarmonicsChannel(ch)));
        }

        /// <summary>
        /// Enables only the channel whose output Index is 0. Type becomes 0 for a voltage source
        /// and 1 for any other source, and Phase becomes the integer value of the output's channel
        /// type.
        /// </summary>
        public HarmonicValues(Info retom)
        {
            Retom = retom;
            IsTimeBindingToBankTime = true;
            Channels = new List<HarmonicsChannel>();

            foreach (var ch in retom.VirtualAnalogOutputChanels.Where(vCh => IsVirtualChanelEnabled(vCh)))
            {
                Channels.Add(new HarmonicsChannel
                                 {
                                     ChInfo = ch,
                                     IsEnabled = ch.Index == 0,
                                     Name = ch.Name,
                                     Index = BaseAnalogChannel.ChanelIndex(retom, ch),
                                     Type = ch.SourceType == SourceTypeEnum.Voltage ? 0 : 1,
                                     Phase = (int) ch.ChanelType,
                                     AmpMax = ch.Magnitude.Max
                                 });
            }
        }
        #endregion
        #region Private fields
        #endregion
        #region Public properties

        /// <summary>
        /// Output info that GetRetomXElement searches for device channels; Equals does not compare
        /// it.
        /// </summary>
        public Info Retom { get; set; }
        public bool IsTimeBindingToBankTime { get; set; }
        public List<HarmonicsChannel> Channels { get; set; }

        /// <summary>
        /// Returns copies of the channels, each holding a single default-constructed Harmonic;
        /// Channels itself is left unchanged.
        /// </summary>
        public List<HarmonicsChannel> NullValueChannels
        {
            get
            {
                var res = new List<HarmonicsChannel>();
                foreach (var harmonicsChannel in Channels)
                {
                    res.Add(new HarmonicsChannel(harmonicsChannel)
                                {
                                    Harmonics = new List<Harmonic>
                                                    {
                                                        new Harmonic()
                                                    }
                                });
                }
                return res;
            }
        }
        /// <summary>
        /// Returns copies of the channels, each holding one harmonic whose Amp, Angle and Freq come
        /// from a new AnalogChannel built from that channel's Index, Type and Phase.
        /// </summary>
        public List<HarmonicsChannel> DefaultChannels
        {
            get
            {
                var res = new List<HarmonicsChannel>();
                AnalogChannel ach;
                foreach (var harmonicsChannel in Channels)
                {
                    ach = new AnalogChannel(harmonicsChannel.Index, harmonicsChannel.Type, harmonicsChannel.Phase);

                    res.Add(new HarmonicsChannel(harmonicsChannel)
                                {
                                    Harmonics = new List
                                        <Harmonic>{new Harmonic
                                                        {
                                                            Amp = ach.Amp,
                                                            Angle = ach.Angle,
                                                            Freq = ach.Freq
                                                        }
                                                  }
                                });
                }
                return res;
            }
        }
        /// <summary>
        /// Wraps the channel elements in "Outputs" and adds DataType
        /// (HarmonicsChannel.HarmonicsDataType) and TimeBindingToBankTime attributes. Any exception
        /// is logged and gives null.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    var xe = new ItemsList<HarmonicsChannel>(Channels).GetXElement("Outputs");
                    if (xe == null) return null;
                    xe.Add(new XAttribute("DataType", HarmonicsChannel.HarmonicsDataType.ToString()));
                    xe.Add(new XAttribute("TimeBindingToBankTime", IsTimeBindingToBankTime));
                    return xe;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns -1 when no enabled channel has an active harmonic at timeMax, or when any active
        /// channel needs sampled data. Otherwise frequencies are truncated to thousandths, passed
        /// to Account.GCD and scaled back.
        /// </summary>
        public double FreqForAllSignals(double timeMax)
        {
            var freqs = new List<double>();
            foreach (var channel in Channels)
            {
                if (!channel.IsActive(timeMax)) continue;
                if (channel.IsNeedLoadSamples(timeMax)) return -1;
                var channelFreqs = channel.HarmonicFreqs(timeMax);
                if (channelFreqs != null) freqs.AddRange(channelFreqs);
            }

            if (freqs.Count < 1) return -1;

            // Example: 49.9996 Hz becomes 49999 after truncation, so near-50 values can land on
            // 49.999 rather than 50.
            var intFreqs = freqs.Select(fr => Convert.ToInt32(Math.Truncate(fr * 1000))).ToArray();
            if (intFreqs.Length < 1) return -1;
            var gcd = Account.GCD(intFreqs) / 1000d;

            // Example: for 50 and 150 Hz the ints are 50000 and 150000; if Account.GCD returns
            // 50000 the value is 50 and 50 is returned, and any result not within 1E-6 of 50
            // returns 15E-3.
            return Math.Abs(gcd - 50)>1E-6 ? 15E-3 : 50;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Resets the time binding to true and replaces every channel with a copy whose harmonic
        /// list is empty, keeping each channel's identity fields.
        /// </summary>
        public void SetDefaultValues()
        {
            IsTimeBindingToBankTime = true;
            var channelsTmp = new List<HarmonicsChannel>();
            foreach (var harmonicsChannel in Channels)
            {
                var chTmp = new HarmonicsChannel(harmonicsChannel);
                chTmp.Harmonics.Clear();
                channelsTmp.Add(new HarmonicsChannel(chTmp));
            }
            Channels = new List<HarmonicsChannel>(channelsTmp);
        }

        /// <summary>
        /// Accepts an output only when IsEnabled is true (null counts as false) and its channel
        /// type is A, B or C.
        /// </summary>
        private bool IsVirtualChanelEnabled(AnalogOutputInfo ch)
        {
            if (!(ch.IsEnabled ?? false)) return false;
            if (ch.ChanelType != AnalogChanelIDEnum.A &&
                ch.ChanelType != AnalogChanelIDEnum.A &&
                ch.ChanelType != AnalogChanelIDEnum.B &&
                ch.ChanelType != AnalogChanelIDEnum.B &&
                ch.ChanelType != AnalogChanelIDEnum.C &&
                ch.ChanelType != AnalogChanelIDEnum.C) return false;

            return true;
        }

        /// <summary>
        /// Clears Channels first, so every false return leaves either an empty list or the emptied
        /// defaults.
        /// </summary>
        private bool LoadChannels(XElement el, Info retom)
        {
            try
            {
                if (Channels == null)
                    Channels = new List<HarmonicsChannel>();

                if (Channels.Count > 0)
                    Channels.Clear();

                var analogChannels = retom.VirtualAnalogOutputChanels.Where(vCh => IsVirtualChanelEnabled(vCh)).ToList();

                if (el == null || retom == null || analogChannels == null || analogChannels.Count < 1 )
                    return false;

                // Sorting by the integer Index attribute fixes the pairing order; a missing or
                // non-numeric Index throws, and the catch logs it and applies defaults.
                var chs = el.Elements("Output").OrderBy(el2 => Int32.Parse(el2.Attribute("Index").Value)).ToList();

                // The saved outputs must match the enabled outputs one to one; on a count mismatch
                // the defaults are applied and false is returned.
                if (chs == null || chs.Count != analogChannels.Count)
                {
                    SetDefaultValues();
                    return false;
                }

                // Pairing is positional: the i-th saved Output is paired with the i-th enabled
                // virtual output.
                for (int i = 0; i < chs.Count; i++)
                {
                    Channels.Add(new HarmonicsChannel(chs[i], analogChannels[i]));
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues();
                return false;
            }
        }

        /// <summary>
        /// Sets Retom before validation, so it is updated even when the element is rejected and
        /// defaults are applied.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;

                if (el == null || el.Name != "Outputs")
                {
                    SetDefaultValues();
                    return false;
                }

                var tmp = true;
                var atr = el.Attribute("TimeBindingToBankTime");
                // True when the attribute is missing or unparsable, otherwise the parsed value:
                // "False" gives false, "abc" gives true.
                IsTimeBindingToBankTime = atr == null || !bool.TryParse(atr.Value, out tmp) || tmp;

                return LoadChannels(el, retom);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues();
                return false;
            }
        }

        /// <summary>
        /// Collects device XML for the outputs in the Retom property that are enabled and contain
        /// the given retom. It returns null when there are no channels or on any exception.
        /// </summary>
        public XElement GetRetomXElement(Retom retom, double timeMax)
        {
            try
            {
                var xe = new XElement("Outputs");
            
                if(xe == null || retom == null || Channels == null || Channels.Count <1)return null;

                foreach (var vCh in Retom.VirtualAnalogOutputChanels.Where(ch => ch.IsContainsRetomAndEnabled(retom)))
                {
                    // A channel matches when its Index equals the output's position in the Retom
                    // list. Only the first match is used, and the object it returns is added to
                    // the element; XElement.Add ignores null and adds each item of a list.
                    var tmp = Channels.Where(c => c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                    if (tmp.Count > 0)
                        xe.Add(tmp.First().GetRetomXElement(retom, vCh, timeMax));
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
        /// One point list per channel, in Channels order; an exception anywhere makes the whole
        /// result null.
        /// </summary>
        public List<List<PointF>> GetSamples(double tMax, double sampleRate = -1)
        {
            try
            {
                var res = new List<List<PointF>>();
                foreach (var ch in Channels)
                {
                    res.Add(ch.GetSamples(tMax, sampleRate));
                }
                return res;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Order-sensitive element-wise comparison; two null lists are equal, and one null list is
        /// not.
        /// </summary>
        private bool IsEqualsLists(List<HarmonicsChannel> list1, List<HarmonicsChannel> list2)
        {
            try
            {
                if (ReferenceEquals(list1, null) && ReferenceEquals(list2, null)) return true;
                if (ReferenceEquals(list1, null) || ReferenceEquals(list2, null)) return false;
                if (list1.Count != list2.Count) return false;

                for (var i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i])) return false;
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
        /// Equal when the time-binding flag matches and the channel lists match in order; Retom is
        /// not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is HarmonicValues)) return false;

            if (((HarmonicValues)obj).IsTimeBindingToBankTime != IsTimeBindingToBankTime) return false;
            if (!IsEqualsLists(((HarmonicValues)obj).Channels, Channels)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Both null or the same reference gives true, a null left side gives false, and otherwise
        /// Equals decides, which returns false for a null right side.
        /// </summary>
        public static bool operator ==(HarmonicValues val1, HarmonicValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2))
            {
                return true;
            }
            // If one is null, but not both, return false.
            if (ReferenceEquals(val1, null))
            {
                return false;
            }
            return val1.Equals(val2);
        }

        /// <summary>
        /// Both null gives false and a null left side gives true; otherwise the result is the
        /// negation of Equals.
        /// </summary>
        public static bool operator !=(HarmonicValues val1, HarmonicValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
            {
                return false;
            }
            // If one is null, but not both, return true.
            if (ReferenceEquals(val1, null))
            {
                return true;
            }
            return !val1.Equals(val2);
        }
        #endregion
    }
}
