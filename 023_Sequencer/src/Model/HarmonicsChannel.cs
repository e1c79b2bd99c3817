/*
 * Holds the harmonic list of one analog output and turns it into XML, sampled points or device
 * commands. GetSamples sums the enabled harmonics over time and thins flat runs for display.
 * GetRetomXElement writes one element per sub-channel of the target device. The output is written
 * either as raw samples, when any harmonic needs loaded samples, or as scaled harmonic parameters.
 * Loading goes through LoadFromXElement, which reads the base channel fields and then one Harmonic
 * per "Data" child.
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
    public class HarmonicsChannel : BaseAnalogChannel
    {
        #region Private fields

        /// <summary>
        /// Written as DataType by SetDefaultValues, and as the Outputs DataType attribute by
        /// HarmonicValues.GetXElement.
        /// </summary>
        internal const int HarmonicsDataType = 3;

        private float _pointMultiplicator = 1f;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts at Index 0, enabled, with DataType set to HarmonicsDataType and an empty harmonic
        /// list.
        /// </summary>
        public HarmonicsChannel()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Shares the ChInfo reference with the source but gives each Harmonic its own copy.
        /// </summary>
        public HarmonicsChannel(HarmonicsChannel val) : base(val)
        {
            ChInfo = val.ChInfo;
            AmpMax = val.AmpMax;
            
            Harmonics = new List<Harmonic>(val.Harmonics.Select(har => new Harmonic(har)));
        }

        /// <summary>
        /// Defaults are applied first through this(), so a failed load still leaves a usable
        /// channel.
        /// </summary>
        public HarmonicsChannel(XElement el, AnalogOutputInfo chInfo) : this()
        {
            LoadFromXElement(el, chInfo);
        }

        #endregion
        #region Public properties

        public AnalogOutputInfo ChInfo { get; set; }
        public double AmpMax { get; set; }
        public List<Harmonic> Harmonics { get; set; }

        /// <summary>
        /// Appends one child per harmonic, in list order, to the base channel element; an exception
        /// is logged and gives null.
        /// </summary>
        public override XElement GetXElement
        {
            get
            {
                try
                {
                    var xe = base.GetXElement;
                    if (xe == null) return null;
                    foreach (var harmonic in Harmonics)
                    {
                        xe.Add(harmonic.GetXElement);
                    }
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
        private bool IsEqualsLists(List<Harmonic> list1, List<Harmonic> list2)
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
        /// Compares Index, IsEnabled and the harmonic lists in order; Name, Type, Phase, AmpMax and
        /// ChInfo are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is HarmonicsChannel)) return false;

            if (((HarmonicsChannel)obj).Index != Index) return false;
            if (((HarmonicsChannel)obj).IsEnabled != IsEnabled) return false;

            if (!IsEqualsLists(((HarmonicsChannel)obj).Harmonics, Harmonics)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(HarmonicsChannel val1, HarmonicsChannel val2)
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

        public static bool operator !=(HarmonicsChannel val1, HarmonicsChannel val2)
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

        /// <summary>
        /// Requires the channel to be enabled and at least one harmonic active at timeMax; an empty
        /// harmonic list gives false.
        /// </summary>
        public bool IsActive(double timeMax)
        {
            if (!IsEnabled) return false;
            foreach (var harmonic in Harmonics)
            {
                if(harmonic.IsActive(timeMax)) return true;
            }
            return false;
        }
        /// <summary>
        /// Checks every harmonic, whether or not it is active or enabled.
        /// </summary>
        public bool IsNeedLoadSamples(double timeMax)
        {
            foreach (var harmonic in Harmonics)
            {
                if (harmonic.IsNeedLoadSamples(timeMax)) return true;
            }
            return false;
        }
        /// <summary>
        /// Collects frequencies of the harmonics active at timeMax; null signals that an active one
        /// needs sampled data instead.
        /// </summary>
        public List<double> HarmonicFreqs(double timeMax)
        {
            var freqs = new List<double>();
            foreach (var harmonic in Harmonics)
            {
                if (!harmonic.IsActive(timeMax)) continue;
                if (harmonic.IsNeedLoadSamples(timeMax)) return null;
                freqs.Add(harmonic.Freq);
            }
            return freqs;
        }
        #endregion
        #region Private methods

        private void SetDefaultValues()
        {
            
            Index = 0;
            IsEnabled = true;
            DataType = HarmonicsDataType;
            Harmonics = new List<Harmonic>();
        }

        /// <summary>
        /// Reloads the list from the "Data" children. Harmonics parsed before an exception remain
        /// in the list when false is returned.
        /// </summary>
        private bool LoadItems(XElement el, AnalogOutputInfo chInfo)
        {
            try
            {
                Harmonics.Clear();
                var elements = el.Elements("Data");
                if(elements == null)return false;
                foreach (var element in elements)
                {
                    // A null chInfo throws here once any Data element exists; the catch logs it
                    // and returns false.
                    Harmonics.Add(new Harmonic(element)
                                      {
                                          AmpMax = chInfo.Magnitude.Max
                                      });
                }

                return true;
            }
            catch(Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public bool LoadFromXElement(XElement el, AnalogOutputInfo chInfo)
        {
            try
            {
                // ChInfo is assigned even when the element is rejected; the name must be exactly
                // "Output".
                ChInfo = chInfo;
                if (el == null || el.Name != "Output") 
                    return false;
                base.LoadFromXElement(el);

                if (chInfo != null) AmpMax = chInfo.Magnitude.Max;

                return LoadItems(el, chInfo);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }


        private PointF Mult(PointF pt)
        {
            return new PointF(pt.X, pt.Y * _pointMultiplicator);
        }

        /// <summary>
        /// Adds up GetY of every given harmonic at that time, scales the sum by mult and returns it
        /// with time as X.
        /// </summary>
        public PointF GetSample(double time, List<Harmonic> harmonics, double mult = 1d)
        {
            var y = 0d;
            foreach (var harmonic in harmonics)
            {
                y += harmonic.GetY(time);
            }
            return new PointF((float)time, (float)(y * mult));
        }

        /// <summary>
        /// A negative sampleRate means automatic. With isForRetom every sample is returned;
        /// otherwise flat stretches are thinned. Exceptions give an empty list.
        /// </summary>
        public List<PointF> GetSamples(double tMax, double sampleRate = -1, double mult = 1, bool isForRetom = false)
        {
            try
            {
                
                var res = new List<PointF>();
                // An inactive channel is drawn as a flat zero line from 0 to tMax.
                if (!IsActive(tMax))
                {
                    res.Add(new PointF(0, 0));
                    res.Add(new PointF((float)tMax, 0));
                    return res;
                }

                // If IsActive passed but no harmonic is enabled, Max throws and the catch returns
                // an empty list.
                var harmonics = Harmonics.Where(har => har.IsEnabled).ToList();
                // SampleRate
                var maxFreq = harmonics.Max(el => el.Freq);

                // A negative rate means automatic. The default rate is used while it exceeds twice
                // the highest frequency, otherwise 2.3 times that frequency. If the highest
                // frequency is zero or negative, the default rate is used.
                if (sampleRate < 0)
                {
                    sampleRate = (maxFreq <= 0) | (maxFreq * 2 < Constants.DefaultSampleRate)
                                     ? Constants.DefaultSampleRate :maxFreq * 2.3;
                }

                // With a positive default rate D, a highest frequency of 2D gives an automatic
                // rate of 4.6D; for display that is above 3D and becomes 2.3D, while device output
                // keeps 4.6D.
                if (!isForRetom && sampleRate > 3 * Constants.DefaultSampleRate) sampleRate = 2.3 * Constants.DefaultSampleRate;

                double x;

                var oldPoint = GetSample(0, harmonics, mult);
                res.Add(oldPoint);
                var startCut = false;
                // Example: tMax 0.02 at rate 1000 samples i = 1 to 19, so points at 0.001 to 0.019
                // follow the point at 0; tMax itself is not sampled.
                for (int i = 1; i < tMax * sampleRate; i++)
                {
                    x = i / sampleRate;

                    var newPoint = GetSample(x, harmonics, mult);
                    if (isForRetom)
                    {
                        res.Add(newPoint);
                        continue;
                    }

                    // A point that changes Y by less than 1E-16 is skipped. When the value moves
                    // again, the last skipped point is added first so the step edge stays in
                    // place: Y values 0,0,0,5 keep the first, third and fourth points.
                    if (Math.Abs(newPoint.Y - oldPoint.Y) < 1E-16)
                    {
                        startCut = true;
                        oldPoint = newPoint;
                        continue;
                    }
                    if (startCut) res.Add(oldPoint);
                    res.Add(newPoint);
                    oldPoint = newPoint;
                    startCut = false;
                }

                // Appends the last point, either the end of a trailing flat run or a repeat of the
                // last point added.
                if (!isForRetom) res.Add(oldPoint);


                return res;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return new List<PointF>();
            }
        }

        /// <summary>
        /// Returns a list of Output elements, one per sub-channel of ch whose ParentRetom is retom,
        /// or null when ch is null, the channel is inactive, a base element can't be built or an
        /// exception occurs.
        /// </summary>
        public object GetRetomXElement(Retom retom, AnalogOutputInfo ch, double tMax)
        {
            var xes = new List<XElement>();
            try
            {
                if (ch == null) return null;

                if (!IsActive(tMax)) return null;

                XElement xe = null;

                // Changes the shared output info: its magnitude becomes 1, so each scale below is
                // the sub-channel's magnitude value divided by 1.
                ch.Magnitude.Value = 1;
                // Any harmonic needing loaded samples sends every sub-channel through the sampled
                // form; otherwise harmonic parameters are sent.
                if (IsNeedLoadSamples(tMax))
                    foreach (var chd in ch.Where(chd => chd.ParentRetom == retom))
                    {
                        xe = new AnalogChannel((AnalogOutputInfo)chd, false).GetBaseXElementForRetom("Output");
                        // A single failed element discards the ones already built.
                        if (xe == null) return null;

                        xe.Add(new XAttribute("DataType", ((int) emRetomAnalogChannelType.Samples).ToString()));
                        // Full, unthinned samples at the sub-channel's sample rate, or 10000 when
                        // that rate is NaN.
                        xe.Add(new XElement("Data", PointsToString(GetSamples(tMax, 
                            double.IsNaN(chd.SampleRate)?10000: chd.SampleRate,
                            chd.Magnitude.Value / ch.Magnitude.Value, true))));

                        xes.Add(xe);
                    }
                else
                    foreach (var chd in ch.Where(chd => chd.ParentRetom == retom))
                    {
                        xe = new AnalogChannel((AnalogOutputInfo)chd, true).GetBaseXElementForRetom("Output");
                        if (xe == null) return null;

                        xe.Add(new XAttribute("DataType", ((int) emRetomAnalogChannelType.Harmonics).ToString()));
                        // Only enabled harmonics are written, each scaled by the same magnitude
                        // ratio.
                        foreach (var harmonicse in Harmonics.Where(har => har.IsEnabled))
                        {
                            xe.Add(harmonicse.GetRetomXElement(chd.Magnitude.Value / ch.Magnitude.Value));
                        }
                        xes.Add(xe);
                    }
                return xes;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// One-line summary of identity fields and the harmonic count.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Indx={0},Name={1},Type={2},Phase={3},DataType={4},HarmonicsCount={5}",
                Index, Name, Type, Phase, DataType, Harmonics.Count);
        }

        #endregion

    }
}
