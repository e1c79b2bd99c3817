using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// данные аналогового сигнала
    /// </summary>
    public class AnalogDataEvent : EventArgs
    {
        /// <summary>
        /// Аналоговые данные
        /// </summary>
        public IAnalogData AnalogData
        { get; set; }
        /// <summary>
        /// Старое значение
        /// </summary>
        public double OldValue
        { get; set; }
        /// <summary>
        /// Данные достоверны
        /// </summary>
        public bool IsValid
        { get; set; }

        /// <summary>
        /// Events count as valid unless a raiser clears IsValid explicitly.
        /// </summary>
        public AnalogDataEvent()
        {
            IsValid = true;
        }
    }
}
