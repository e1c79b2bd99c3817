/*
 * A settable data model for one analog channel: its name, enable state, index, source and channel
 * types, status, sample rate, ranges and magnitude, phase and frequency data. GetXElement builds a
 * new "Output" element from these values on each read for saving.
 */
using QuaneDor.Info.Base;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Xml.Linq;

namespace QuaneDor.Info.Model
{
    public class AnalogInfoModel : IAnalogInfoModel
    {
        public IAnalogData Magnitude { get; set; }
        public IAnalogData Phase { get; set; }
        public IAnalogData Freq { get; set; }
        public string Name { get; set; }
        public bool? IsEnabled { get; set; }
        public int Index { get; set; }
        public SourceTypeEnum SourceType { get; set; }
        public AnalogChanelIDEnum ChanelType { get; set; }
        public AnalogChanelIDEnum ChanelTypeDefault { get; set; }
        public AnalogChanelStatusEnum ChanelStatus { get; set; }
        public double SampleRate { get; set; }
        public IList<AnalogRange> RangeList { get; set; }
        public AnalogRange SelectedRange { get; set; }
        /// <summary>
        /// Defaults give status NC, disabled and an empty name; the data, range list and selected
        /// range stay null until set.
        /// </summary>
        public AnalogInfoModel(IAnalogInfo parent = null)
        {
            ChanelStatus = AnalogChanelStatusEnum.NC;
            IsEnabled = false;
            Name = string.Empty;
        }

        /// <summary>
        /// параметры для сохранинная
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                XElement _out = new XElement("Output");
                // XAttribute rejects null values, so IsEnabled and Name must stay non-null, as the
                // constructor leaves them.
                _out.Add(new XAttribute("Enabled", IsEnabled));
                _out.Add(new XAttribute("Index", Index));
                _out.Add(new XAttribute("Name", Name));
                // The source type is written as 0 for current and 1 for voltage; any other value
                // throws NotImplementedException.
                switch (SourceType)
                {
                    case SourceTypeEnum.Current:
                        _out.Add(new XAttribute("Type", 0.ToString()));
                        break;
                    case SourceTypeEnum.Voltage:
                        _out.Add(new XAttribute("Type", 1.ToString()));
                        break;
                    default: throw new NotImplementedException();
                }
                // The Phase attribute holds the numeric value of the channel type enum, not an
                // angle.
                _out.Add(new XAttribute("Phase", ((int)ChanelType).ToString()));
                // Missing magnitude, phase or frequency data is written as an empty string rather
                // than omitted.
                _out.Add(new XAttribute("Amp", (Magnitude != null ? Magnitude.Value.ToString() : "")));
                _out.Add(new XAttribute("Angle", (Phase != null ? Phase.Value.ToString() : "")));
                _out.Add(new XAttribute("Freq", (Freq != null ? Freq.Value.ToString() : "")));
                return _out;
            }
        }
    }
}
