namespace QuaneDor.Info.Osilloscope
{
    /// <summary>
    /// Включение внешней синхронизации для управления приемом и запуском отсчета.
    /// Требуется вход внешней синхронизации
    /// </summary>
    public enum OscilloscopeExternalSyncEnum
    {
        /// <summary>
        /// Which edge of the external sync signal is used.
        /// </summary>
        Positive = 0x00,
        Negative = 0x01,
    }
}
