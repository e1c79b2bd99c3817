/*
 * Models one analog output channel for COMTRADE-driven playback as a list of records whose active
 * members are summed into a single waveform. Every record shares the channel's file list, and
 * assigning Files pushes it down to any records already present. The channel round-trips through
 * an "Output" XML element with a nested "Records" element. GetSamples also refreshes MaxPeakValue
 * and RMS as a side effect. GetRetomXElement writes the resulting sample text once per matching
 * device entry, scaled by that entry's magnitude.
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
    public class ComtradeAnalogChannel : BaseAnalogChannel
    {
        #region CTOR

        /// <summary>
        /// Builds a standalone channel with index 0, current type, phase 0 and empty file and
        /// record lists.
        /// </summary>
        public ComtradeAnalogChannel()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Copies the channel. Each record is cloned so edits to the copy leave the source records
        /// alone, but ChInfo and the Files list are shared by reference. MaxPeakValue goes back to
        /// -1 until the next GetSamples call.
        /// </summary>
        public ComtradeAnalogChannel(ComtradeAnalogChannel val)
            : base(val)
        {
            ChInfo = val.ChInfo;
            Files = val.Files;

            if (val.Records == null)
                Records = new List<ComtradeAnalogRecord>();
            else
                Records = new List<ComtradeAnalogRecord>(val.Records.Select(rec => new ComtradeAnalogRecord(rec)));

            MaxPeakValue = -1;
        }

        /// <summary>
        /// Builds an enabled, record-less channel from device output info, with Title equal to Name
        /// and DataType 4.
        /// </summary>
        public ComtradeAnalogChannel(AnalogOutputInfo chInfo)
        {
            ChInfo = chInfo;
            IsEnabled = true;
            Index = chInfo.Index;
            Name = chInfo.Name;
            Title = Name;

            // Only Current (0) and Voltage (1) are mapped; any other source type leaves Type at
            // whatever the base class holds.
            if (chInfo.SourceType == SourceTypeEnum.Current)
                Type = 0;
            if (chInfo.SourceType == SourceTypeEnum.Voltage)
                Type = 1;

            Phase = (int) chInfo.ChanelType;
            DataType = 4;

            Files = new List<ComtradeFileSettings>();

            Records = new List<ComtradeAnalogRecord>();

            MaxPeakValue = -1;
            RMS = -1;
        }

        /// <summary>
        /// Files is assigned before loading so LoadRecordsFromXElement can hand the same list to
        /// every record it creates.
        /// </summary>
        public ComtradeAnalogChannel(XElement el, AnalogOutputInfo chInfo, List<ComtradeFileSettings> files)
        {
            ChInfo = chInfo;
            Files = files;

            LoadFromXElement(el);
        }

        #endregion CTOR

        #region FIELDS and PROPERTIES

        /// <summary>
        /// A value of -1 means no samples have been computed yet, or the last computation failed.
        /// </summary>
        public float MaxPeakValue { get; set; }
        public float RMS { get; set; }
        public AnalogOutputInfo ChInfo { get; set; }

        List<ComtradeFileSettings> _files;
        public List<ComtradeFileSettings> Files
        {
            get
            {
                return _files;
            }
            set
            {
                _files = value;

                // Records is still null while the base constructor runs, so this guard covers
                // assignments made before any record list exists.
                if (Records != null)
                {
                    foreach (var r in Records)
                        r.Files = _files;
                }
            }
        }

        public List<ComtradeAnalogRecord> Records { get; set; }

        /// <summary>
        /// True when at least one record is active. It throws if Records is null.
        /// </summary>
        public bool IsActive
        {
            get
            {
                foreach (var rec in Records)
                {
                    if (rec.IsActive)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Wraps each record's own element in a "Records" element. Any exception is logged and
        /// yields null.
        /// </summary>
        public XElement GetRecorsXElement
        {
            get
            {
                try
                {
                    var el = new XElement("Records");
                    if (el == null)
                        return null;

                    foreach (var rec in Records)
                        el.Add(rec.GetXElement);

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
        /// Appends the "Records" child to the base element. LoadFromXElement expects exactly this
        /// layout.
        /// </summary>
        public override XElement GetXElement
        {
            get
            {
                try
                {
                    var el = base.GetXElement;
                    if (el == null)
                        return null;

                    el.Add(GetRecorsXElement);

                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }



        #endregion FIELDS AND PROPERTIES

        #region OVERRIDES, OPERATORS

        /// <summary>
        /// Compares the record lists in order, element by element. Two null lists are equal, and a
        /// null list never equals a non-null one. A cast failure is logged and treated as unequal.
        /// </summary>
        private bool IsEqualsRecords(object obj)
        {
            try
            {
                var list1 = ((ComtradeAnalogChannel)obj).Records;
                var list2 = Records;

                if (ReferenceEquals(list1, list2))
                    return true;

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
        /// Equal only when the base fields match and the record lists match in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is ComtradeAnalogChannel))
                return false;

            if (!base.Equals(obj))
                return false;

            return IsEqualsRecords(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two nulls or the same reference are equal. Otherwise the comparison defers to Equals on
        /// the left operand.
        /// </summary>
        public static bool operator ==(ComtradeAnalogChannel val1, ComtradeAnalogChannel val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(ComtradeAnalogChannel val1, ComtradeAnalogChannel val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                return false;

            if (ReferenceEquals(val1, null))
                return true;

            return !val1.Equals(val2);
        }

        #endregion OVERRIDES, OPERATORS

        #region methods

        private void SetDefaultValues()
        {
            IsEnabled = true;
            Index = 0;
            Type = 0;
            Phase = 0;
            DataType = 4;
            // Name is derived from Type and Index, so those two must be set first.
            Name = ChanelName(Type, Index);

            Files = new List<ComtradeFileSettings>();

            Records = new List<ComtradeAnalogRecord>();

            MaxPeakValue = -1;
            RMS = -1;
        }

        /// <summary>
        /// Records is replaced with a fresh list before validating, so a missing or misnamed
        /// element leaves the channel with no records and returns false. Individual records that
        /// fail to load are skipped without failing the whole load.
        /// </summary>
        private bool LoadRecordsFromXElement(XElement el)
        {
            try
            {
                Records = new List<ComtradeAnalogRecord>();

                if (el == null || el.Name != "Records")
                    return false;

                if (Records == null)
                    return false;

                foreach (var rEl in el.Elements("Record"))
                {
                    var r = new ComtradeAnalogRecord();
                    r.Files = Files;

                    if (r != null && r.LoadFromXElement(rEl))
                        Records.Add(r);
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
        ///     Загрузить данные из XML.
        /// </summary>
        public override bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "Output")
                    return false;

                // The base load's result is ignored. Success depends only on the "Records" child
                // loading.
                base.LoadFromXElement(el);

                return LoadRecordsFromXElement(el.Element("Records"));
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Sums the samples of every active record point by point. Zip keeps the X of the first
        /// list and stops at the shorter list. The mult factor is applied afterwards.
        /// </summary>
        public List<PointF> GetSamples(double tMax, double sampleRate = -1, double mult = 1)
        {
            try
            {
                // Any negative rate, including the default -1, becomes 1000 samples per second.
                if (sampleRate < 0)
                    sampleRate = 1000;

                List<PointF> resSamples = null;

                if (IsEnabled)
                {
                    foreach (var rec in Records)
                    {
                        if (rec.IsActive)
                        {
                            var curRecSamples = rec.GetSamples(tMax, sampleRate);

                            if (resSamples == null)
                                resSamples = curRecSamples;
                            else
                                resSamples = resSamples.Zip(curRecSamples, (a, b) => new PointF(a.X, a.Y + b.Y)).ToList();
                        }
                    }
                }

                // A disabled channel, or one without active records, yields a flat two-point zero
                // line. For example, tMax 0.0125 at 1000 Hz gives (int)12.5 = 12, so the line ends
                // at X = 0.012.
                if (resSamples == null)
                    resSamples = new List<PointF>() { new PointF(0, 0), new PointF((float)((int)(tMax * sampleRate) / sampleRate), 0) };

                if (mult != 1)
                    resSamples = resSamples.Select(p => new PointF(p.X, (float)(p.Y * mult))).ToList();

                // Peak is the larger absolute extreme and RMS is the square root of the mean of
                // squares. For Y values 3 and -4, peak is 4 and RMS is sqrt(25/2) ≈ 3.54.
                MaxPeakValue = Math.Max(Math.Abs(resSamples.Min(p => p.Y)), Math.Abs(resSamples.Max(p => p.Y)));
                RMS = (float) Math.Sqrt(resSamples.Sum(pt => pt.Y*pt.Y)/resSamples.Count());

                return resSamples;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                MaxPeakValue = -1;
                return new List<PointF>();
            }
        }

        /// <summary>
        /// Returns a List&lt;XElement&gt; as object, with one "Output" element per entry of ch
        /// whose ParentRetom is the given device. It returns null when ch is null, the channel is
        /// inactive, or a base element can't be built.
        /// </summary>
        public object GetRetomXElement(Retom retom, AnalogOutputInfo ch, double timeMax)
        {
            try
            {
                if (ch == null)
                    return null;

                var ret = new List<XElement>();
                if (!IsActive)
                    return null;

                // The magnitude of ch is set to 1 first, so each entry's multiplier is its own
                // magnitude divided by 1.
                ch.Magnitude.Value = 1;
                foreach (var chd in ch.Where(chd => chd.ParentRetom == retom))
                {
                    var mult = chd.Magnitude.Value / ch.Magnitude.Value;
                    var cht = new AnalogChannel((AnalogOutputInfo)chd, true);

                    var elc = cht.GetBaseXElementForRetom("Output");
                    if (elc == null)
                        return null;

                    elc.Add(new XAttribute("DataType", 2.ToString()));
                    // A NaN sample rate on the entry falls back to 10000. Data is written as
                    // DataType 2 text built from the scaled samples.
                    elc.Add(new XElement("Data", PointsToString(GetSamples(timeMax, double.IsNaN(chd.SampleRate) ? 10000 : chd.SampleRate, mult))));

                    ret.Add(elc);
                }

                return ret;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        public override string ToString()
        {
            return string.Format("Indx={0},Name={1},Type={2},Phase={3},RecordsCount={4}", Index, Name, Type, Phase,
                                 Records.Count);
        }

        /// <summary>
        /// Marks every record as no longer pointing at any file or record, using -1 for both
        /// indexes.
        /// </summary>
        public void ResetRecordIndexes()
        {
            foreach (var rec in Records)
                rec.FileIndex = rec.RecordIndex = -1;
        }

        // записи с файлами
        public void ResetRecords()
        {
            foreach (var r in Records)
                r.SetDefaultValues();
        }

        #endregion methods
    }
}
