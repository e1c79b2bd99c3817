/*
 * Adds two settable readings, Value and CalculateValue, to the Min, Max and Step inherited from
 * IHardwareAnalogData.
 */
namespace QuaneDor.Info.Base
{
    public interface IAnalogData : IHardwareAnalogData
    {
        /// <summary>
        /// Значение канала
        /// </summary>
        double Value { get; set; }
        double CalculateValue { get; set; }
    }
}
