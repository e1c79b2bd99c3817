/*
 * An internal holder for an analog range's minimum, maximum and step. All three start at zero, and
 * there is no behaviour beyond the settable properties.
 */
using RetBase.NotifyPropertyChanged;
using System.Xml.Serialization;
using RetBase;
using System.Runtime.CompilerServices;

namespace QuaneDor.Info.Model
{
    internal class AnalogRangeBaseModel
    {
        public AnalogRangeBaseModel()
        {
            MinValue = 0;
            MaxValue = 0;
            StepValue = 0;
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double StepValue { get; set; }
    }
}
