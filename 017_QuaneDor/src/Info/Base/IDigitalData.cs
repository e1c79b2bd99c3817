using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Timing data of a digital channel.
    /// </summary>
    public interface IHardwareDigitalData
    {
        /// <summary>
        /// Время срабатывания
        /// </summary>
        double OperatingTime { get; }
        /// <summary>
        /// Время возврата
        /// </summary>
        double ReleaseTime { get; }
        DigitalIOTypeEnum ChanelType { get; }
    }

    /// <summary>
    /// Read-only digital state; despite the name this is an interface.
    /// </summary>
    public interface DigitalData : IHardwareDigitalData
    {
        /// <summary>
        /// Состояние входа/выхода
        /// </summary>
        bool Value { get; }
    }

    /// <summary>
    /// Editable digital state with a trigger count.
    /// </summary>
    public interface IDigitalData : IHardwareDigitalData
    {
        String Name { get; set; }
        /// <summary>
        /// Время срабатывания
        /// </summary>
        double Time { get; set; }
        /// <summary>
        /// Количество срабатываний
        /// </summary>
        int TriggerCount { get; set; }
        /// <summary>
        /// Состояние входа/выхода
        /// </summary>
        bool Value { get; set; }
    }
}
