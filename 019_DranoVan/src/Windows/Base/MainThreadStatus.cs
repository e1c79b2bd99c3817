namespace DranoVan.Windows.Base
{
    /// <summary>
    /// Состояние потока главной программы
    /// </summary>
    public enum MainThreadStatus
    {
        /// <summary>
        /// Поток остановлен
        /// </summary>
        Stoped,

        /// <summary>
        /// Поток выполняется
        /// </summary>
        Runing,

        /// <summary>
        /// Поток приостановлен
        /// </summary>
        Paused
    }
}
