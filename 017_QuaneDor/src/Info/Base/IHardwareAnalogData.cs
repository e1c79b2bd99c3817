namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Channel limits; Step is read-only.
    /// </summary>
    public interface IHardwareAnalogData
    {
        /// <summary>
        /// Мин значение канала
        /// </summary>
        double Min { get; set; }
        /// <summary>
        /// Макс значение канала
        /// </summary>
        double Max { get; set; }
        /// <summary>
        /// Шаг изменения
        /// </summary>
        double Step { get; }

    }
}
