namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Способ задания коэффициента K0 для сопротивления петли
    /// </summary>
    public enum ImpendanceKSettingsEnum
    {
        /// <summary>
        /// Модуль и фаза K0
        /// </summary>
        K0,
    }
}
