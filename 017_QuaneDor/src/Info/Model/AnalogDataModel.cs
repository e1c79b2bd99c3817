/*
 * Holds analog data for both IAnalogData and IHardwareAnalogData. The constructor zeroes the
 * value, the calculated value and the limits, and sets a default step of 0.000001.
 */
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Model
{
    public class AnalogDataModel : IAnalogData, IHardwareAnalogData
    {
        public AnalogDataModel()
        {
            Value = 0;
            CalculateValue = 0;

            Min = 0;
            Max = 0;
            Step = 0.000001;

            
        }

        public double Value { get; set; }
        public double CalculateValue { get; set; }

        public double Min { get; set; }
        public double Max { get; set; }
        public double Step { get; set; }
    }
}
