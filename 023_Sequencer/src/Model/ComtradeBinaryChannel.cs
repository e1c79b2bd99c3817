/*
 * Represents one output contact driven by a binary channel of a loaded COMTRADE record. The
 * channel is chosen by a file index into a shared list of file settings and by a record index into
 * that file's binary channels. Setting Files or FileIndex resolves ActiveFile, so Files must be in
 * place before FileIndex has any effect. The two indexes round-trip through XML as attributes on
 * the base contact's "Output" element. GetSamples turns the chosen channel into time/value points,
 * and InitOutContValues turns those points into an initial state and switching times.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Drawing;


using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using ComtradeLib;

namespace Sequencer.Model
{
    public class ComtradeBinaryChannel : OutContact
    {
    #region Private Fields
        
        /// <summary>
        /// Kept even when out of range for Files, so a later Files assignment can resolve it again.
        /// </summary>
        private int _fileIndex;
        private List<ComtradeFileSettings> _files;

    #endregion Private Fields

    #region Constructors

        public ComtradeBinaryChannel()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Shares the source's Files list reference; FileIndex is assigned after Files so
        /// ActiveFile resolves against that list.
        /// </summary>
        public ComtradeBinaryChannel(ComtradeBinaryChannel val)
            : base(val)
        {
            Files = val.Files;
            FileIndex = val.FileIndex;
            RecordIndex = val.RecordIndex;
        }

        /// <summary>
        /// Files starts empty, so any fileIndex given here leaves ActiveFile null until a populated
        /// list is assigned through Files.
        /// </summary>
        public ComtradeBinaryChannel(int index, int fileIndex = -1, int recordIndex = -1, bool enabled = true)
        {
            Index = index;
            IsEnabled = enabled;
            Name = ContName(Index);
            Title = ContTitle(Index);
            Files = new List<ComtradeFileSettings>();
            FileIndex = fileIndex;
            RecordIndex = recordIndex;
        }
    #region Retom

        /// <summary>
        /// Builds an unassigned channel (both indexes -1), taking Index from the output's first
        /// child and using its name for both Name and Title.
        /// </summary>
        public ComtradeBinaryChannel(DigitalOutputInfo cont)
        {
            IsEnabled = true;
            Index = cont[0].Index;
            Title = Name = cont.Name;
            Files = new List<ComtradeFileSettings>();
            FileIndex = -1;
            RecordIndex = -1;
        }
    #endregion Retom
        /// <summary>
        /// this() runs with Files still null; Files is set before loading so the FileIndex read
        /// from XML resolves ActiveFile against the given list.
        /// </summary>
        public ComtradeBinaryChannel(XElement el, List<ComtradeFileSettings> files)
            : this()
        {
            Files = files;
            LoadFromXElement(el);
        }
    #endregion Constructors

    #region Public Properties

        public List<ComtradeFileSettings> Files
        {
            get { return _files; }

            set
            {
                _files = value;

                // ActiveFile is resolved again against the new list.
                FileIndex = _fileIndex;
            }
        }

        public ComtradeFileSettings ActiveFile { get; set; }

        /// <summary>
        /// Only checks the flag and that both indexes are non-negative, not that they are in range
        /// or that the file is loaded.
        /// </summary>
        public bool IsActive
        {
            get { return IsEnabled && FileIndex > -1 && RecordIndex > -1; }
        }

        public int FileIndex
        {
            get { return _fileIndex; }

            set
            {
                _fileIndex = value;

                // ActiveFile is recalculated here, also when Files is replaced. If the list is
                // reordered in place, ActiveFile keeps the old entry until FileIndex is set again.
                ActiveFile = Files != null && _fileIndex > -1 && _fileIndex < Files.Count
                    ? Files[_fileIndex]
                    : null;
            }
        }

        public int RecordIndex { get; set; }

        /// <summary>
        /// Моменты переключения контакта по записи COMTRADE (заполняются InitOutContValues)
        /// </summary>
        public List<double> SwitchigTimes { get; set; }

    #endregion Public Properties

    #region Get Xml

        /// <summary>
        /// Returns null if the base yields no element, or on an exception, which is logged.
        /// </summary>
        public override XElement GetXElement
        {
            get
            {
                try
                {
                    XElement el = base.GetXElement;
                    if (el == null)
                        return null;

                    el.Add(new XAttribute("FileIndex", FileIndex.ToString()));
                    el.Add(new XAttribute("RecordIndex", RecordIndex.ToString()));

                    return el;
                }
                catch (Exception e)
                {
                    Logging.LogWriteException(e);
                    return null;
                }
            }
        }

    #endregion Get Xml

    #region Private Functions
        
        private void SetDefaultValues()
        {
            IsEnabled = true;
            Index = 0;
            Name = ContName(Index);
            Title = ContTitle(Index);
            FileIndex = -1;
            RecordIndex = -1;
        }

    #endregion Private Functions

    #region Load from XDocument

        /// <summary>
        /// Returns false without changes unless the element is named "Output". A missing or
        /// non-numeric index attribute becomes -1, which makes the channel inactive.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "Output")
                    return false;

                base.LoadFromXElement(el);

                attr = el.Attribute("FileIndex");
                FileIndex = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : -1;
                
                attr = el.Attribute("RecordIndex");
                RecordIndex = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : -1;

                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }


    #endregion Load from XDocument

    #region Functions

        /// <summary>
        /// Falls back to a flat line from (0,0) to (tMax,0) when the file slot is out of range, the
        /// channel is inactive, data isn't loaded or RecordIndex is past the last binary channel.
        /// Otherwise it reads from ActiveFile.TimeStart up to tMax. Exceptions give an empty list.
        /// </summary>
        public List<PointF> GetSamples(double tMax)
        {
            try
            {
                Comtrade file = Files == null || FileIndex < 0 || FileIndex >= Files.Count 
                    ? null
                    : Files[FileIndex].CmtLib;
                
                List<PointF> samples = new List<PointF>();

                if (file == null || !IsActive || file == null || !file.IsDataLoaded 
                    || file.binChannels.Count < 1 || RecordIndex >= file.binChannels.Count)
                {
                    samples.Add(new PointF(0, 0));
                    samples.Add(new PointF((float)tMax, 0));
                    return samples;
                }
                
                return file.binChannels[RecordIndex].LoadChannel(ActiveFile.TimeStart, tMax, 1);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return new List<PointF>();
            }
        }

        /// <summary>
        /// Example: samples at X = 0, 0.2, 0.5, 1.0 with first Y 1 give InitState 1 and switching
        /// times 0.2 and 0.5; the first and last points bound the span. The two-point fallback line
        /// returns false.
        /// </summary>
        public bool InitOutContValues(double tMax)
        {
            if (!IsActive)
                return false;

            List<PointF> samples = GetSamples(tMax);
            // Reset before the count check, so a failed call leaves no stale times.
            SwitchigTimes = new List<double>();
            
            if (samples.Count < 3)
                return false;

            // Y below 1e-8 counts as state 0, anything else as 1.
            InitState = samples[0].Y < 0.00000001 ? 0 : 1;

            for (int i = 1; i < samples.Count - 1; i++)
                SwitchigTimes.Add(samples[i].X);

            return true;
        }

    #endregion Functions

    #region Overrides

        public override string ToString()
        {
            return String.Format("Indx={0},Name={1},FileIndex={2},RecordIndex={3}",
                Index, Name, FileIndex, RecordIndex);
        }

        /// <summary>
        /// Files and ActiveFile are not compared, only the base contact and both indexes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is ComtradeBinaryChannel))
                return false;
            
            if (!base.Equals(obj))
                return false;

            if (((ComtradeBinaryChannel)obj).FileIndex != FileIndex)
                return false;

            if (((ComtradeBinaryChannel)obj).RecordIndex != RecordIndex)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ComtradeBinaryChannel val1, ComtradeBinaryChannel val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                || (ReferenceEquals(val1, val2)))
                return true;

            if (ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(ComtradeBinaryChannel val1, ComtradeBinaryChannel val2)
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
