namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Вид повреждения (короткого замыкания), по которому связаны фазы группы каналов
    /// </summary>
    public enum ShortCircuitEnum
    {
        /// <summary>
        /// Не задан
        /// </summary>
        NotDefined,
        /// <summary>
        /// Без повреждения
        /// </summary>
        None,
        /// <summary>
        /// Каналы задаются по отдельности
        /// </summary>
        Singl,
        AN,
        BN,
        CN,
        AB,
        BC,
        CA,
        ABC,
        /// <summary>
        /// Симметричные составляющие
        /// </summary>
        Symmetrical,
    }
}
