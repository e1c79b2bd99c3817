namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Режим редактора аналоговых выходов
    /// </summary>
    public enum AnalogModeEnum
    {
        /// <summary>
        /// Выдача аналоговых сигналов
        /// </summary>
        OutputMode,
    }
}
